/*
 * Declares a client that sends a prepared request per HTTP verb, returns a RestResponse typed by
 * T, and can cancel pending requests.
 */
namespace SolneTor.Rest
{
    using System.Net.Http;
    using System.Threading.Tasks;

    public interface IRestClient
    {
        void CancelPendingRequests();

        Task<RestResponse<T>> DeleteAsync<T>(HttpRequestMessage requestMessage);

        Task<RestResponse<T>> GetAsync<T>(HttpRequestMessage requestMessage);

        Task<RestResponse<T>> PostAsync<T>(HttpRequestMessage requestMessage);

        Task<RestResponse<T>> PutAsync<T>(HttpRequestMessage requestMessage);
    }
}
