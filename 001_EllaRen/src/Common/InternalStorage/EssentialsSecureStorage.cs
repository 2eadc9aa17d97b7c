/*
 * Implements ISecureStorage by forwarding to Xamarin.Essentials SecureStorage; GetAsync yields
 * null for a missing key, and Remove reports whether a key was removed.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace EllaRen.Common.InternalStorage
{
    /// <summary>
    /// ISecureStorage over Xamarin.Essentials' SecureStorage.
    /// </summary>
    public class EssentialsSecureStorage : ISecureStorage
    {
        public Task<string> GetAsync(string key) => SecureStorage.GetAsync(key);
        public Task SetAsync(string key, string value) => SecureStorage.SetAsync(key, value);
        public bool Remove(string key) => SecureStorage.Remove(key);
        public void RemoveAll() => SecureStorage.RemoveAll();
    }
}
