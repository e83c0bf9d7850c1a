/*
 * A contract that pairs ParseUrl, which answers each URL with a bool, with an observable stream of
 * IDeepLinkData for subscribers.
 */
using System;

namespace Shared.Source.Platform.DeepLinks
{
    public interface IDeepLinkParser
    {
        IObservable<IDeepLinkData> DeepLinkDataReceived { get; }
        bool ParseUrl(string url);
    }
}
