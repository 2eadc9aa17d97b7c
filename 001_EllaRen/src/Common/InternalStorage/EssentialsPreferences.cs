/*
 * Implements IPreferences by forwarding every call unchanged to the static Xamarin.Essentials
 * Preferences API, with one Get and one Set overload per supported value type, so callers can
 * depend on the interface and not on the static class.
 */
using System;
using Xamarin.Essentials;

namespace EllaRen.Common.InternalStorage
{
    /// <summary>
    /// IPreferences over Xamarin.Essentials' Preferences.
    /// </summary>
    public class EssentialsPreferences : IPreferences
    {
        /// <summary>
        /// Only reports presence; it does not tell which typed overload stored the value.
        /// </summary>
        public bool ContainsKey(string key) => Preferences.ContainsKey(key);
        public void Remove(string key) => Preferences.Remove(key);
        /// <summary>
        /// Each Get returns its defaultValue when the key has never been set.
        /// </summary>
        public string Get(string key, string defaultValue) => Preferences.Get(key, defaultValue);
        public bool Get(string key, bool defaultValue) => Preferences.Get(key, defaultValue);
        public int Get(string key, int defaultValue) => Preferences.Get(key, defaultValue);
        public double Get(string key, double defaultValue) => Preferences.Get(key, defaultValue);
        public float Get(string key, float defaultValue) => Preferences.Get(key, defaultValue);
        public long Get(string key, long defaultValue) => Preferences.Get(key, defaultValue);
        public DateTime Get(string key, DateTime defaultValue) => Preferences.Get(key, defaultValue);
        public void Set(string key, string value) => Preferences.Set(key, value);
        public void Set(string key, bool value) => Preferences.Set(key, value);
        public void Set(string key, int value) => Preferences.Set(key, value);
        public void Set(string key, double value) => Preferences.Set(key, value);
        public void Set(string key, float value) => Preferences.Set(key, value);
        public void Set(string key, long value) => Preferences.Set(key, value);
        public void Set(string key, DateTime value) => Preferences.Set(key, value);
    }
}
