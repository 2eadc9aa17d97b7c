/*
 * Gives handler tests an IMDTWebClient that makes no network calls. GetAsync and PostAsync hand
 * back the single canned Response and record the request they were given, so a test can inspect
 * the URI and body afterwards. Every other member throws NotImplementedException, so a handler
 * that reaches tokens, device registration, PUT or DELETE fails loudly under this fake.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using MDTWeb.Models;
using MDTWeb.Service;
using SolneTor.Models;
using SolneTor.Rest;

namespace EllaRen.Tests.Library
{
    /// <summary>Answers every GET and POST with Response (a RestResponse of the requested type) and keeps the request.</summary>
    sealed class FakeMDTWebClient : IMDTWebClient
    {
        /// <summary>
        /// Must be a RestResponse&lt;T&gt; for the T the caller asks for, or the cast in GetAsync
        /// throws InvalidCastException; a null Response yields a null result.
        /// </summary>
        public object Response;
        public HttpRequestMessage LastRequest;

        public FakeMDTWebClient(object response) => Response = response;

        public Uri BaseAddress { get; set; } = new Uri("http://127.0.0.1/MDTWeb/api/");

        public Task<RestResponse<T>> GetAsync<T>(HttpRequestMessage requestMessage)
        {
            // Overwritten on each call, so only the most recent request is kept.
            LastRequest = requestMessage;
            return Task.FromResult((RestResponse<T>)Response);
        }

        /// <summary>
        /// POST behaves exactly like GET, so a test can tell the verbs apart only through the
        /// recorded request.
        /// </summary>
        public Task<RestResponse<T>> PostAsync<T>(HttpRequestMessage requestMessage) => GetAsync<T>(requestMessage);

        public string DeviceToken { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public UserAgent UserAgent { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public DateTime ServerDate => throw new NotImplementedException();
        public Task<RestResponse<string>> RegisterDevice() => throw new NotImplementedException();
        public Task<RestResponse<string>> UnregisterDevice(string oldDeviceToken) => throw new NotImplementedException();
        public void CancelPendingRequests() => throw new NotImplementedException();
        public Task<RestResponse<T>> DeleteAsync<T>(HttpRequestMessage requestMessage) => throw new NotImplementedException();
        public Task<RestResponse<T>> PutAsync<T>(HttpRequestMessage requestMessage) => throw new NotImplementedException();
        public Task<RestResponse<AccessTokenModel>> NewAccessTokenRequest(Uri tokenUri, string username, string password) => throw new NotImplementedException();
    }
}
