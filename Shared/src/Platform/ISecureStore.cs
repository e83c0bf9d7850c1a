/*
 * A contract for storing strings by key, with set, get and remove, plus a second setter whose name
 * ties the stored value to a biometrics lock.
 */
namespace Shared.Source.Platform
{
    public interface ISecureStore
    {
        void SetStringWithBiometricsLock(string key, string value);
        void SetString(string key, string value);
        string GetString(string key);
        void RemoveString(string key);
    }
}
