using Shared.Source.Platform;
using Xamarin.Essentials;

namespace AndroidApp.Source.Platform
{
    /// <summary>
    /// The version name and code of the installed app.
    /// </summary>
    public class VersionProvider : IVersionProvider
    {
        public string GetAppVersion() => AppInfo.VersionString;

        public string GetBuildNumber() => AppInfo.BuildString;
    }
}
