/*
 * Gives the reason a session ended; Default is both the first member of the enum and the default
 * argument of Logout.
 */
namespace Shared.Source.Session
{
    public enum LogoutReason
    {
        Default,
        RefreshError,
        BiometricsInvalidated
    }
}
