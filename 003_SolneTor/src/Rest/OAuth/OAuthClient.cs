/*
 * Adds OAuth bearer tokens to RestClient. A token obtained by password grant, or supplied up
 * front, is stored in TokenInfo and written into the HttpClient's default Authorization header so
 * later requests carry it. Before a request, when credentials are set, a fresh token is fetched;
 * after a 401 reply, the refresh token is exchanged for a new one. Every token change, including a
 * cleared token, goes through OnTokenChanged, which also raises TokenChanged. Token replies are
 * parsed with snake-case JSON names, so a key like access_token fills AccessToken.
 */
using System.Collections.Generic;
using SolneTor.Models;
using SolneTor.Parsing.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SolneTor.Rest.OAuth
{
    using System;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;

    public class OAuthClient : RestClient, IOAuthClient
    {
        public Uri TokenAddress { get; private set; }

        public AccessTokenModel TokenInfo { get; private set; }

        public event EventHandler TokenChanged;

        /// <summary>
        /// Credentials kept here make OnPreparingRequestAsync fetch a token; no token is set at
        /// construction.
        /// </summary>
        public OAuthClient(Uri baseAddress, Uri tokenAddress, string username, string password, System.Net.Http.HttpClientHandler handler = null)
            : base(baseAddress, handler)
        {
            this.TokenAddress = tokenAddress;
            this.username = username;
            this.password = password;
        }

        /// <summary>
        /// Starts with a known token and no credentials, so the token changes only through a
        /// refresh after a 401 or an explicit token request.
        /// </summary>
        public OAuthClient(Uri baseAddress, Uri tokenAddress, AccessTokenModel tokenInfo, System.Net.Http.HttpClientHandler handler = null)
            : base(baseAddress, handler)
        {
            this.TokenAddress = tokenAddress;
            OnTokenChanged(tokenInfo);
        }

        protected void OnTokenChanged(AccessTokenModel accessTokenModel)
        {
            // The handler is copied before the token is stored and the header changed, so the
            // event is raised with the subscribers present at entry.
            var tokenChanged = this.TokenChanged;

            this.TokenInfo = accessTokenModel;

            // A null model removes the Authorization header so no old token is sent; the event
            // still fires, with empty arguments.
            if (this.TokenInfo == null)
            {
                HttpClient.DefaultRequestHeaders.Authorization = null;
            }
            else
            {
                HttpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("Bearer", TokenInfo.AccessToken);
            }

            tokenChanged?.Invoke(this, TokenChangedEventArgs.FromAccessTokenModel(accessTokenModel));
        }

        protected override async Task OnPreparingRequestAsync()
        {
            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
            {
                var response = await NewAccessTokenRequest(TokenAddress, username, password);

                if (!response.HasError)
                {
                    OnTokenChanged(response.Content);
                }
            }
        }

        protected override async Task<RestResponse<T>> OnResponseReceived<T>(RestResponse<T> response,
            System.Net.Http.HttpRequestMessage requestMessage)
        {
            // Only a 401 with a current token triggers a refresh. A failed refresh stores null,
            // clearing the header. The response is returned unchanged either way, so the caller
            // still sees the 401.
            if (response != null)
            {
                if (response.StatusCode == 401 && TokenInfo != null)
                {
                    var result = await NewRefreshTokenRequest(TokenAddress, TokenInfo.RefreshToken);
                    var accessToken = result.HasError ? null : result.Content;

                    OnTokenChanged(accessToken);
                }
            }

            return response;
        }

        private async Task<RestResponse<AccessTokenModel>> NewAccessTokenRequest(Uri tokenUri, System.Net.Http.HttpContent data)
        {
            // we need to use anther instance of RestClient here, because otherwise we are stuck in a endless loop of
            // making new access token request; it is disposed once the reply is read
            using (var restClient = new RestClient(tokenUri) {
                ResponseParser = new DefaultJsonParser(new JsonSerializerSettings { ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() } })
            })
            {
                return await restClient.PostAsync<AccessTokenModel>(new System.Net.Http.HttpRequestMessage {
                    Content = data,
                    RequestUri = tokenUri
                });
            }
        }

        public async Task<RestResponse<AccessTokenModel>> NewAccessTokenRequest(Uri tokenUri, string username, string password)
        {
            // Sends grant_type=password with the credentials as a form body; on success the new
            // token is stored before the response is returned.
            var response = await NewAccessTokenRequest(tokenUri, new System.Net.Http.FormUrlEncodedContent(new List<KeyValuePair<string, string>>() {
                new KeyValuePair<string, string>("grant_type", "password"),
                new KeyValuePair<string, string>("username", username),
                new KeyValuePair<string, string>("password", password),
            }));

            if (!response.HasError)
            {
                OnTokenChanged(response.Content);
            }

            return response;
        }

        protected async Task<RestResponse<AccessTokenModel>> NewRefreshTokenRequest(Uri tokenUri, string refreshToken)
        {
            // Unlike the password request, this does not store the token itself;
            // OnResponseReceived does that with the result.
            return await NewAccessTokenRequest(tokenUri, new System.Net.Http.FormUrlEncodedContent(new List<KeyValuePair<string, string>>() {
                new KeyValuePair<string, string>("grant_type", "refresh_token"),
                new KeyValuePair<string, string>("refresh_token", refreshToken),
            }));
        }
    }

    public class TokenChangedEventArgs : EventArgs
    {
        public string AccessToken { get; set; }

        public string TokenType { get; set; }

        public int ExpiresIn { get; set; }

        public string RefreshToken { get; set; }

        /// <summary>
        /// A null model gives arguments with null strings and ExpiresIn 0.
        /// </summary>
        public static TokenChangedEventArgs FromAccessTokenModel(AccessTokenModel accessTokenModel)
        {
            var args = new TokenChangedEventArgs();

            if (accessTokenModel != null)
            {
                args.AccessToken = accessTokenModel.AccessToken;
                args.ExpiresIn = accessTokenModel.ExpiresIn;
                args.RefreshToken = accessTokenModel.RefreshToken;
                args.TokenType = accessTokenModel.TokenType;
            }

            return args;
        }
    }
}
