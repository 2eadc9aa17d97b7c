/*
 * Declares an async string key-value store, with synchronous removal of one key or all keys.
 */
using System.Threading.Tasks;

namespace EllaRen.Common.InternalStorage
{
    public interface ISecureStorage
    {
        Task<string> GetAsync(string key);
        Task SetAsync(string key, string value);
        bool Remove(string key);
        void RemoveAll();
    }
}
