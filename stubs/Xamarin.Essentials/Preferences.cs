// Stands in for Xamarin.Essentials' Preferences, the phone's app preferences (Android's
// SharedPreferences): typed values under string keys, kept in preferences.json in the app data
// folder (FileSystem.AppDataDirectory), so they survive a restart with the same folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly KeyValueFile Store = new KeyValueFile("preferences.json");

        public static bool ContainsKey(string key) => Store.Get(key) != null;

        public static void Remove(string key) => Store.Set(key, null);

        public static string Get(string key, string defaultValue) => Store.Get(key) ?? defaultValue;
        public static bool Get(string key, bool defaultValue) => Get(key, defaultValue, bool.Parse);
        public static int Get(string key, int defaultValue) => Get(key, defaultValue, it => int.Parse(it, CultureInfo.InvariantCulture));
        public static double Get(string key, double defaultValue) => Get(key, defaultValue, it => double.Parse(it, CultureInfo.InvariantCulture));
        public static float Get(string key, float defaultValue) => Get(key, defaultValue, it => float.Parse(it, CultureInfo.InvariantCulture));
        public static long Get(string key, long defaultValue) => Get(key, defaultValue, it => long.Parse(it, CultureInfo.InvariantCulture));
        /// <summary>
        /// Kept as DateTime.ToBinary, as Essentials does, so the kind survives.
        /// </summary>
        public static DateTime Get(string key, DateTime defaultValue) => Get(key, defaultValue, it => DateTime.FromBinary(long.Parse(it, CultureInfo.InvariantCulture)));

        /// <summary>
        /// A null string removes the key, as in Essentials.
        /// </summary>
        public static void Set(string key, string value) => Store.Set(key, value);
        public static void Set(string key, bool value) => Store.Set(key, value.ToString());
        public static void Set(string key, int value) => Store.Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, double value) => Store.Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void Set(string key, float value) => Store.Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void Set(string key, long value) => Store.Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, DateTime value) => Store.Set(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));

        private static T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            var value = Store.Get(key);
            return value == null ? defaultValue : parse(value);
        }
    }

    /// <summary>
    /// A string-to-string JSON file in the app data folder, read on every call so that another
    /// instance or a restart sees the same values; Preferences and SecureStorage keep theirs in one.
    /// </summary>
    internal class KeyValueFile
    {
        private static readonly DataContractJsonSerializer Serializer = new DataContractJsonSerializer(
            typeof(Dictionary<string, string>), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });
        private readonly object fileLock = new object();
        private readonly string fileName;

        public KeyValueFile(string fileName)
        {
            this.fileName = fileName;
        }

        private string FilePath => Path.Combine(FileSystem.AppDataDirectory, fileName);

        public string Get(string key)
        {
            return Read().TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>
        /// A null value removes the key. Returns whether the key was there before.
        /// </summary>
        public bool Set(string key, string value)
        {
            lock (fileLock)
            {
                var values = Read();
                var existed = values.Remove(key);
                if (value != null) values[key] = value;
                Write(values);
                return existed;
            }
        }

        public void Write(Dictionary<string, string> values)
        {
            lock (fileLock)
            {
                using (var stream = File.Create(FilePath))
                {
                    Serializer.WriteObject(stream, values);
                }
            }
        }

        private Dictionary<string, string> Read()
        {
            lock (fileLock)
            {
                if (!File.Exists(FilePath)) return new Dictionary<string, string>();
                using (var stream = File.OpenRead(FilePath))
                {
                    return (Dictionary<string, string>)Serializer.ReadObject(stream);
                }
            }
        }
    }
}
