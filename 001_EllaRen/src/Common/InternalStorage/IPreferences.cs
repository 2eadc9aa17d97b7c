/*
 * Declares a typed key-value preference store with paired Get and Set overloads for string, bool,
 * int, double, float, long and DateTime. The default value's type picks the Get overload: Get(key,
 * 0) calls the int one, Get(key, 0L) the long one and Get(key, 0f) the float one.
 */
using System;

namespace EllaRen.Common.InternalStorage
{
    public interface IPreferences
    {
        bool ContainsKey(string key);
        void Remove(string key);
        string Get(string key, string defaultValue);
        bool Get(string key, bool defaultValue);
        int Get(string key, int defaultValue);
        double Get(string key, double defaultValue);
        float Get(string key, float defaultValue);
        long Get(string key, long defaultValue);
        DateTime Get(string key, DateTime defaultValue);
        void Set(string key, string value);
        void Set(string key, bool value);
        void Set(string key, int value);
        void Set(string key, double value);
        void Set(string key, float value);
        void Set(string key, long value);
        void Set(string key, DateTime value);
    }
}
