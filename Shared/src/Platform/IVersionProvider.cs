/*
 * Supplies the app version and the build number as strings, each through its own method.
 */
namespace Shared.Source.Platform
{
    public interface IVersionProvider
    {
        string GetAppVersion();
        string GetBuildNumber();
    }
}
