// Stands in for Xamarin.Essentials' SecureStorage, which on a phone keeps values encrypted with a
// key in the platform keystore. There is no keystore here: the values are kept unencrypted in
// securestorage.json in the app data folder (FileSystem.AppDataDirectory).
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly KeyValueFile Store = new KeyValueFile("securestorage.json");

        /// <summary>
        /// Null when the key is not stored.
        /// </summary>
        public static Task<string> GetAsync(string key) => Task.FromResult(Store.Get(key));

        public static Task SetAsync(string key, string value)
        {
            Store.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => Store.Set(key, null);

        public static void RemoveAll() => Store.Write(new Dictionary<string, string>());
    }
}
