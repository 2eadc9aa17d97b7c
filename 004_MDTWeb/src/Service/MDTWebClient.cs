/*
 * Extends the OAuth client so that, through the GET, POST, PUT and DELETE overrides, each request
 * first receives device token, UI language, user agent and API version headers and is then handed
 * to the base class. The device token header is added only when the request lacks one, which lets
 * UnregisterDevice send an older token. Failed responses become a RestResponse carrying the
 * server's "message" field or the raw body. In OnResponseReceived, a 401 with stored token info
 * triggers a refresh-token request: on success the request is rebuilt and sent again, and on
 * failure OnTokenChanged gets null. A parseable Date response header updates ServerDate.
 */
using SolneTor.Rest;
using SolneTor.Rest.OAuth;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using SolneTor.Models;
using MDTWeb.Models;
using MDTWeb.Service.Requests;

namespace MDTWeb.Service
{
    public class MDTWebClient : OAuthClient, IMDTWebClient
    {
        public static readonly string DeviceTokenKey = "DeviceToken";
        public static readonly string LanguageKey = "Accept-Language";
        public static readonly string UserAgentKey = "User-Agent";
        /// <summary>
        /// Holds a media type value rather than a header name.
        /// </summary>
        public static readonly string ContentTypeKey = "application/json";
        public static readonly string DateHeaderKey = "Date";
        public static readonly string ApiVersionKey = "ApiVersion";

        /// <summary>
        /// Credentials are handed to the base constructor; no Authorization header is set here.
        /// </summary>
        public MDTWebClient(Uri baseUri, Uri tokenUri, string deviceToken, string apiVersion, string userName, string password, HttpClientHandler handler = null)
            : base(baseUri, tokenUri, userName, password, handler)
        {
            DeviceToken = deviceToken;
            BaseAddress = baseUri;
            ApiVersion = apiVersion;
            Logger?.Debug($"DeviceToken={DeviceToken}");
        }

        /// <summary>
        /// Starts from an existing access token instead of credentials.
        /// </summary>
        public MDTWebClient(Uri baseUri, Uri tokenUri, string deviceToken, string apiVersion, AccessTokenModel accessTokenModel, HttpClientHandler handler = null) : base(baseUri, tokenUri, accessTokenModel, handler)
        {
            if (accessTokenModel == null)
            {
                throw new ArgumentNullException(nameof(accessTokenModel));
            }
            DeviceToken = deviceToken;
            BaseAddress = baseUri;
            ApiVersion = apiVersion;
            // Set on DefaultRequestHeaders, so it applies to every request sent through this
            // HttpClient.
            HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", accessTokenModel.AccessToken);
            Logger?.Debug($"{nameof(DeviceToken)}={DeviceToken} {accessTokenModel}");
        }

        public string DeviceToken { get; set; }
        public Uri BaseAddress { get; set; }
        /// <summary>
        /// Updated only from parseable Date headers; stays default(DateTime) until one arrives.
        /// </summary>
        public DateTime ServerDate { get; private set; }
        /// <summary>
        /// AddDefaultHeaders calls UserAgent.ToString(), so this must be assigned before any
        /// request is sent.
        /// </summary>
        public UserAgent UserAgent { get; set; }
        public string ApiVersion { get; set; }

        public async Task<RestResponse<string>> RegisterDevice()
        {
            // The path is appended directly to HttpClient.BaseAddress, so that address needs a
            // trailing slash: a base ending in api/ yields api/device/register.
            return await PostAsync<string>(new MDTWebRequestMessage { RequestUri = new Uri($"{HttpClient.BaseAddress}device/register") });
        }

        public async Task<RestResponse<string>> UnregisterDevice(string oldDeviceToken)
        {
            // The old token goes in the DeviceToken header, in place of the current one.
            var request = new MDTWebRequestMessage { RequestUri = new Uri($"{HttpClient.BaseAddress}device/unregister") };
            request.Headers.Add(DeviceTokenKey, oldDeviceToken);
            // The PostAsync override then adds the other default headers but keeps this
            // DeviceToken value.
            return await PostAsync<string>(request);
        }

        /// <summary>
        /// Each verb override rejects a null request, adds the default headers, then defers to the
        /// base implementation.
        /// </summary>
        public override async Task<RestResponse<T>> GetAsync<T>(HttpRequestMessage request)
        {
            if (request == null) { throw new ArgumentNullException(nameof(request)); }
            AddDefaultHeaders(request);
            return await base.GetAsync<T>(request);
        }

        public override async Task<RestResponse<T>> PostAsync<T>(HttpRequestMessage request)
        {
            if (request == null) { throw new ArgumentNullException(nameof(request)); }
            AddDefaultHeaders(request);
            return await base.PostAsync<T>(request);
        }

        public override async Task<RestResponse<T>> PutAsync<T>(HttpRequestMessage request)
        {
            if (request == null) { throw new ArgumentNullException(nameof(request)); }
            AddDefaultHeaders(request);
            return await base.PutAsync<T>(request);
        }

        public override async Task<RestResponse<T>> DeleteAsync<T>(HttpRequestMessage request)
        {
            if (request == null) { throw new ArgumentNullException(nameof(request)); }
            AddDefaultHeaders(request);
            return await base.DeleteAsync<T>(request);
        }

        private void AddDefaultHeaders(HttpRequestMessage request)
        {
            // Skipped when the request already carries a DeviceToken header, so a token set by the
            // caller wins over the current one.
            if (!request.Headers.Contains(DeviceTokenKey)) request.Headers.Add(DeviceTokenKey, DeviceToken);
            // Sends the current UI culture name, such as en-US.
            request.Headers.Add(LanguageKey, CultureInfo.CurrentUICulture.Name);
            request.Headers.Add(UserAgentKey, UserAgent.ToString());
            request.Headers.Add(ApiVersionKey, ApiVersion);
        }

        /// <summary>
        /// Builds an error RestResponse from the body. A body of {"message":"Invalid code"} yields
        /// "Invalid code", while {"error":"x"} yields the whole JSON text. An empty body leaves the
        /// message null.
        /// </summary>
        protected override async Task<RestResponse<T>> OnFailedResponseParser<T>(HttpResponseMessage response)
        {
            var jsonString = await response.Content.ReadAsStringAsync();

            string message = null;
            try
            {
                if (!string.IsNullOrEmpty(jsonString))
                {
                    var ret = ResponseParser.FromString<Dictionary<string, string>>(jsonString);
                    // If the parser returns null, message stays null rather than falling back to
                    // the body.
                    if (ret != null && !ret.TryGetValue("message", out message))
                    {
                        message = jsonString;
                    }
                }
            }
            catch (Exception)
            {
                message = jsonString; // fallback to string
            }

            // The status code is cast to int and the response headers are copied via
            // ExtractHeaders.
            return new RestResponse<T>((int)response.StatusCode, ExtractHeaders(response), message);
        }

        protected override async Task<RestResponse<T>> OnResponseReceived<T>(RestResponse<T> response, HttpRequestMessage requestMessage)
        {
            if (response == null) return response;

            // Without TokenInfo there is no refresh token to use, so a 401 passes through
            // unchanged.
            if (response.StatusCode == 401 && TokenInfo != null) // handle 401
            {
                var tokenResponse = await NewRefreshTokenRequest(TokenAddress, TokenInfo.RefreshToken);
                if (!tokenResponse.HasError)
                {
                    // The new token content is passed on before the retry, so the resent request
                    // can use it.
                    OnTokenChanged(tokenResponse.Content);

                    // With no original request to rebuild, control falls through and the 401
                    // response is returned after the date step.
                    if (requestMessage != null)
                    {
                        // HttpClient will not send the same HttpRequestMessage twice, so a fresh
                        // one copies content, URI, method and version. The original headers are
                        // not copied, so a caller-set DeviceToken is replaced by the current
                        // DeviceToken.
                        var newRequestMessage = new HttpRequestMessage
                        {
                            Content = requestMessage.Content,
                            RequestUri = requestMessage.RequestUri,
                            Method = requestMessage.Method,
                            Version = requestMessage.Version
                        };
                        AddDefaultHeaders(newRequestMessage);
                        // The retry's result is returned as is.
                        return await InvokeAsync<T>(newRequestMessage);
                    }
                }
                else
                {
                    // Refresh failed, so OnTokenChanged receives null instead of a token.
                    OnTokenChanged(null);
                }
            }

            // Matches the key "Date" exactly. When no header matches, the default pair has a null
            // Value, so dateHeader is null and TryParse below rejects it.
            var dateHeader = response.Headers?.FirstOrDefault(h => h.Key == DateHeaderKey).Value?.FirstOrDefault();
            // AdjustToUniversal turns a GMT-stamped HTTP date into a UTC value; unparseable values
            // leave ServerDate unchanged.
            if (DateTime.TryParse(dateHeader, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime serverDate))
            {
                ServerDate = serverDate;
            }

            return response;
        }
    }
}
