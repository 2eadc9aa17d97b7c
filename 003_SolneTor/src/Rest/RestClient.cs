/*
 * Wraps one HttpClient that has a base address and a 10-second timeout. Each verb method sets the
 * method on the caller's request and hands it to InvokeAsync. InvokeAsync runs the preparation
 * hook, which can add a Basic authorization header once, then sends the request. On success it
 * deserializes a non-empty body with ResponseParser, and on failure it keeps the raw body as an
 * error. Both results carry the collected headers and pass through OnResponseReceived, so
 * subclasses can change the steps before and after each send.
 */
using SolneTor.Parsing;
using SolneTor.Parsing.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace SolneTor.Rest
{
    public class RestClient : IRestClient, IDisposable
    {

        /// <summary>
        /// Set only by the credential constructor and read by OnPreparingRequestAsync to build the
        /// Basic header.
        /// </summary>
        protected string username;
        protected string password;
        private bool disposed;

        /// <summary>
        /// The constructor sets it to DefaultJsonParser, and it is used only on successful
        /// responses whose body is not empty.
        /// </summary>
        public IObjectParser ResponseParser { get; set; }
        public ILogger Logger { get; set; }
        protected HttpClient HttpClient { get; set; }

        public RestClient(Uri baseAddress, HttpClientHandler handler = null)
        {
            ResponseParser = new DefaultJsonParser();

            // With no handler, HttpClient uses its default handler, and both branches get the same
            // base address and timeout from the assignments that follow.
            if (handler == null)
                HttpClient = new HttpClient();
            else
                HttpClient = new HttpClient(handler)
                {
                    BaseAddress = baseAddress,
                    Timeout = TimeSpan.FromSeconds(10),
                };

            HttpClient.BaseAddress = baseAddress;
            HttpClient.Timeout = TimeSpan.FromSeconds(10);
        }
        /// <summary>
        /// Chains to the first constructor so the parser and HttpClient exist before the
        /// credentials are stored.
        /// </summary>
        public RestClient(Uri baseAddress, string username, string password, HttpClientHandler handler = null) : this(baseAddress, handler)
        {
            this.username = username;
            this.password = password;
        }

        /// <summary>
        /// Cancels every request in flight on the shared HttpClient, not only one.
        /// </summary>
        public void CancelPendingRequests()
        {
            HttpClient.CancelPendingRequests();
        }

        public virtual async Task<RestResponse<T>> GetAsync<T>(HttpRequestMessage requestMessage)
        {
            if (requestMessage == null)
                throw new ArgumentNullException(nameof(requestMessage));

            // Overwrites any method the caller set on the message.
            requestMessage.Method = HttpMethod.Get;

            return await InvokeAsync<T>(requestMessage);
        }
        public virtual async Task<RestResponse<T>> PostAsync<T>(HttpRequestMessage requestMessage)
        {
            if (requestMessage == null)
                throw new ArgumentNullException(nameof(requestMessage));

            requestMessage.Method = HttpMethod.Post;

            return await InvokeAsync<T>(requestMessage);
        }
        public virtual async Task<RestResponse<T>> PutAsync<T>(HttpRequestMessage requestMessage)
        {
            if (requestMessage == null)
                throw new ArgumentNullException(nameof(requestMessage));

            requestMessage.Method = HttpMethod.Put;

            return await InvokeAsync<T>(requestMessage);
        }
        public virtual async Task<RestResponse<T>> DeleteAsync<T>(HttpRequestMessage requestMessage)
        {
            if (requestMessage == null)
                throw new ArgumentNullException(nameof(requestMessage));

            requestMessage.Method = HttpMethod.Delete;

            return await InvokeAsync<T>(requestMessage);
        }

        /// <summary>
        /// The error body is kept as a plain string and never parsed, so callers read the failure
        /// from the status code and that text.
        /// </summary>
        protected virtual async Task<RestResponse<T>> OnFailedResponseParser<T>(HttpResponseMessage response)
        {
            Logger?.Debug(response.ToString());

            string errorResponse = await response.Content.ReadAsStringAsync();

            return new RestResponse<T>((int)response.StatusCode,
                                       ExtractHeaders(response),
                                       errorResponse);
        }
        protected async Task<RestResponse<T>> InvokeAsync<T>(HttpRequestMessage requestMessage)
        {
            if (requestMessage == null)
                throw new ArgumentNullException(nameof(requestMessage));

            Logger?.Debug(requestMessage.RequestUri.ToString());
            // Runs before every send, so the authorization header is in place even on the first
            // request.
            await OnPreparingRequestAsync();

            var response = await HttpClient.SendAsync(requestMessage);
            RestResponse<T> restResponse;

            // A non-success status does not throw, and the caller gets it back as a RestResponse.
            if (!response.IsSuccessStatusCode)
            {
                restResponse = await OnFailedResponseParser<T>(response);
            }
            else
            {
                // An empty body leaves default(T), such as null for a class or 0 for int.
                T deserializedResponse = default(T);

                string prefetchResp = await response.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(prefetchResp))
                    deserializedResponse = ResponseParser.FromString<T>(prefetchResp);

                restResponse = new RestResponse<T>(deserializedResponse,
                                           (int)response.StatusCode,
                                           ExtractHeaders(response));
            }

            // Success and failure both go through this hook, so an override can inspect or replace
            // any result.
            return await OnResponseReceived(restResponse, requestMessage);
        }
        protected virtual async Task OnPreparingRequestAsync()
        {
            // Stored in the client's default headers, so it is set once and reused. It is skipped
            // if a header already exists or either credential is empty. For example, user "a" and
            // password "b" encode "a:b".
            if (HttpClient.DefaultRequestHeaders.Authorization == null && !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{username}:{password}")));

            // Yields so the method always completes asynchronously even though it does no awaited
            // work itself.
            await Task.Yield();

        }
        protected virtual async Task<RestResponse<T>> OnResponseReceived<T>(RestResponse<T> response, HttpRequestMessage requestMessage)
        {
            Logger?.Debug($"Reponse={response?.Content?.ToString() ?? response.ErrorMessage}");
            await Task.Yield();

            return response;
        }

        /// <summary>
        /// Response headers come first, then content headers, in one list.
        /// </summary>
        protected List<KeyValuePair<string, IEnumerable<string>>> ExtractHeaders(HttpResponseMessage response)
        {
            List<KeyValuePair<string, IEnumerable<string>>> headerList = new List<KeyValuePair<string, IEnumerable<string>>>();

            //Sometimes headers are under content. ie. when reponse is a file get the headers of the content
            if (response != null)
            {
                if (response.Headers != null)
                    headerList.AddRange(response.Headers.AsEnumerable());
                if (response.Content.Headers != null)
                    headerList.AddRange(response.Content.Headers.AsEnumerable());
            }

            return headerList;
        }

        /// <summary>
        /// The flag makes repeated calls do nothing. HttpClient is disposed only when disposing is
        /// true, which is the public Dispose path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    HttpClient.Dispose();
                }

                disposed = true;
            }
        }
        public void Dispose() 
        {
            Dispose(true);
            // take this object off the finalization(Judgment) queue
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
    }
}
