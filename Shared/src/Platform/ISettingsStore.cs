/*
 * A contract for bool, int and string settings by key. Only GetInt lets the caller choose a
 * default, and that default is 0 when the caller leaves it out.
 */
namespace Shared.Source.Platform
{
    public interface ISettingsStore
    {
        bool GetBool(string key);
        void SetBool(string key, bool value);
        int GetInt(string key, int defaultVal = 0);
        void SetInt(string key, int value);
        string GetString(string key);
        void SetString(string key, string value);
    }
}
