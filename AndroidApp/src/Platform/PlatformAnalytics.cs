using System.Collections.Generic;
using System.Linq;
using Android.Util;
using Shared.Source.Analytics;

namespace AndroidApp.Source.Platform
{
    /// <summary>
    /// The device has no analytics service: events and user properties go to the device log.
    /// </summary>
    public class PlatformAnalytics : IPlatformAnalytics
    {
        private const string Tag = "Analytics";

        public void LogEvent(string eventName, IDictionary<string, object> parameters)
        {
            var values = parameters == null ? "" : string.Join(", ", parameters.Select(p => $"{p.Key}={p.Value}"));
            Log.Info(Tag, $"event {eventName} {{{values}}}");
        }

        public void SetUserProperty(string name, string value) => Log.Info(Tag, $"user property {name}={value}");
    }
}
