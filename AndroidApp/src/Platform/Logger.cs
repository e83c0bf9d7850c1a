/*
 * Passes shared-code log calls on to Android's Log, keeping the tag and message as given.
 */
using Android.Util;
using Shared.Source.Platform;

namespace AndroidApp.Source.Platform
{
    public class Logger : ILogger
    {
        public void Error(string tag, string message) => Log.Error(tag, message);

        public void Debug(string tag, string message) => Log.Debug(tag, message);
    }
}
