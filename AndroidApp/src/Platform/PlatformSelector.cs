/*
 * Always returns the Android argument; the iOS value is ignored.
 */
using Shared.Source.Platform;

namespace AndroidApp.Source.Platform
{
    public class PlatformSelector : IPlatformSelector
    {
        public T Select<T>(T android, T ios) => android;
    }
}
