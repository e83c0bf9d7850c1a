using Shared.Source.Platform;
using Xamarin.Essentials;

namespace AndroidApp.Source.Platform
{
    /// <summary>
    /// Strings kept in the device's secure storage.
    /// </summary>
    public class SecureStore : ISecureStore
    {
        /// <summary>
        /// The device has no biometric hardware to lock the entry behind, so it is stored as any other.
        /// </summary>
        public void SetStringWithBiometricsLock(string key, string value) => SetString(key, value);

        public void SetString(string key, string value) => SecureStorage.SetAsync(key, value).Wait();

        public string GetString(string key) => SecureStorage.GetAsync(key).Result;

        public void RemoveString(string key) => SecureStorage.Remove(key);
    }
}
