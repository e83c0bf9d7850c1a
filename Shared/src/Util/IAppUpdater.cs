/*
 * ShouldUpdate answers through an observable of bool rather than a plain value, so callers
 * subscribe to get the result.
 */
using System;
namespace Shared.Source.Util
{
    public interface IAppUpdater
    {
        IObservable<bool> ShouldUpdate();
    }
}
