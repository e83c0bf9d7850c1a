/*
 * Identifies the platform, and Android, as the first member, is the value a PlatformId has by
 * default.
 */
namespace Shared.Source.Platform
{
    public enum PlatformId
    {
        Android,
        IOS,
        Unknown
    }
}
