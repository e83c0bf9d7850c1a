using Shared.Source.Platform;
using Xamarin.Essentials;

namespace AndroidApp.Source.Platform
{
    /// <summary>
    /// Settings kept in the app's preferences; a missing key reads as false, the default number or null.
    /// </summary>
    public class SettingsStore : ISettingsStore
    {
        public bool GetBool(string key) => Preferences.Get(key, false);

        public void SetBool(string key, bool value) => Preferences.Set(key, value);

        public int GetInt(string key, int defaultVal = 0) => Preferences.Get(key, defaultVal);

        public void SetInt(string key, int value) => Preferences.Set(key, value);

        public string GetString(string key) => Preferences.Get(key, (string)null);

        public void SetString(string key, string value) => Preferences.Set(key, value);
    }
}
