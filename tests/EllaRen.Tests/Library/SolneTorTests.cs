/*
 * Exercises SolneTor pieces directly: DefaultJsonParser's Try methods and settings,
 * AccessTokenModel validity, expiry, equality and redacted ToString, OAuthClient's use of a token
 * it is built with, RestResponse's success range and Logger's line format. Only the OAuthClient
 * test sends a request, and that request goes to an in-memory handler that records the
 * Authorization header.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SolneTor;
using SolneTor.Models;
using SolneTor.Parsing.Json;
using SolneTor.Rest;
using SolneTor.Rest.OAuth;
using Xunit;

namespace EllaRen.Tests.Library
{
    public class SolneTorTests
    {
        /// <summary>
        /// An instance whose Next points to itself forms a reference loop, which Newtonsoft.Json's
        /// default settings refuse to serialize with a JSON error.
        /// </summary>
        class Node { public Node Next; }

        [Theory]
        [InlineData("[1,2]", true)]
        [InlineData("[1,", false)]
        public void TryFromString_reports_failure_with_default_value(string json, bool ok)
        {
            var parser = new DefaultJsonParser();
            // On the broken input the out value must be default(int[]), that is null, not a partly
            // built array.
            Assert.Equal(ok, parser.TryFromString<int[]>(json, out var typed));
            Assert.Equal(ok ? new[] { 1, 2 } : null, typed);
            // The object overload is checked separately: a non-null value on success, null on
            // failure.
            Assert.Equal(ok, parser.TryFromString(json, out object untyped));
            Assert.Equal(ok, untyped != null);
        }

        [Fact]
        public void Try_methods_catch_only_json_errors()
        {
            var parser = new DefaultJsonParser();
            var loop = new Node();
            loop.Next = loop;
            // Serialization of the loop fails, and the Try variant reports false with a null
            // string instead of throwing.
            Assert.False(parser.TryToString(loop, out var text));
            Assert.Null(text);
            // Null input is not a JSON error, so the ArgumentNullException escapes the Try method
            // instead of becoming false.
            Assert.Throws<ArgumentNullException>(() => parser.TryFromString<int[]>(null, out _));
        }

        [Fact]
        public void Parser_uses_given_settings_and_token_expiry_counts_from_parsing()
        {
            // These settings are passed in rather than left to the parser; the refresh_token check
            // at the end reads a name back out of the parser's own output.
            var parser = new DefaultJsonParser(new JsonSerializerSettings
            {
                ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() },
            });
            // Two clock readings bracket the parse, so the expiry check allows for the time
            // parsing took: ExpirationDate must fall between before plus 3600 s and after plus
            // 3600 s.
            var before = DateTime.UtcNow;
            var token = parser.FromString<AccessTokenModel>(
                "{\"access_token\":\"a\",\"token_type\":\"bearer\",\"expires_in\":3600,\"refresh_token\":\"r\"}");
            var after = DateTime.UtcNow;

            Assert.True(token.IsValid());
            Assert.InRange(token.ExpirationDate, before.AddSeconds(3600), after.AddSeconds(3600));
            Assert.Contains("\"refresh_token\":\"r\"", parser.ToString(token));
        }

        [Theory]
        [InlineData("a", "bearer", "r", 3600, true)]
        [InlineData(" ", "bearer", "r", 3600, false)]
        [InlineData("a", "bearer", null, 3600, false)]
        [InlineData("a", "", "r", 3600, false)]
        [InlineData("a", "bearer", "r", -1, false)]
        public void AccessToken_is_valid_only_with_three_strings_and_unexpired(string access, string type, string refresh, int expiresIn, bool valid)
        {
            // Each failing row changes one field of the first: a whitespace access token, a null
            // refresh token, an empty token type, or a lifetime of -1.
            var token = new AccessTokenModel { AccessToken = access, TokenType = type, RefreshToken = refresh, ExpiresIn = expiresIn };
            Assert.Equal(valid, token.IsValid());
            // Expiry follows only the sign of ExpiresIn here: -1 is already past, 3600 is not.
            Assert.Equal(expiresIn < 0, token.IsExpired());
        }

        [Fact]
        public void AccessToken_equality_ignores_expiry_and_ToString_hides_secrets()
        {
            var a = new AccessTokenModel { AccessToken = "secretA", TokenType = "bearer", RefreshToken = "secretR", ExpiresIn = 10 };
            var b = new AccessTokenModel { AccessToken = "secretA", TokenType = "bearer", RefreshToken = "secretR", ExpiresIn = 99 };
            // a and b differ only in ExpiresIn, so equality and the hash leave the lifetime out,
            // while a different RefreshToken breaks equality.
            Assert.Equal(a, b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            b.RefreshToken = "other";
            Assert.NotEqual(a, b);
            // Set values print as *** and null ones as nothing, so the token text itself does not
            // appear.
            Assert.Equal("AccessToken ***, RefreshToken ***", a.ToString());
            Assert.Equal("AccessToken , RefreshToken ", new AccessTokenModel().ToString());
        }

        /// <summary>Answers every request with 200 and keeps its Authorization header.</summary>
        class AuthorizationSeen : HttpClientHandler
        {
            /// <summary>
            /// Null when the request carried no Authorization header.
            /// </summary>
            public string Seen;
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Seen = request.Headers.Authorization?.ToString();
                // Every request gets status 200 with body {}, enough for an Empty result to parse.
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("{}") });
            }
        }

        [Fact]
        public async Task A_client_built_from_a_token_sends_it_from_the_first_request()
        {
            var handler = new AuthorizationSeen();
            var token = new AccessTokenModel { AccessToken = "a", TokenType = "bearer", RefreshToken = "r", ExpiresIn = 3600 };
            // Both URIs name a local port, but the handler answers inside SendAsync, so no
            // connection is made.
            var client = new OAuthClient(new Uri("http://127.0.0.1:9/api/"), new Uri("http://127.0.0.1:9/token"), token, handler);

            Assert.False((await client.GetAsync<Empty>(new HttpRequestMessage { RequestUri = new Uri("http://127.0.0.1:9/api/x") })).HasError);
            // The expected header capitalizes the scheme although the token's TokenType is
            // lower-case bearer.
            Assert.Equal("Bearer a", handler.Seen);
        }

        [Theory]
        [InlineData(199, true)]
        [InlineData(200, false)]
        [InlineData(299, false)]
        [InlineData(300, true)]
        public void RestResponse_succeeds_only_for_200_to_299(int status, bool hasError)
        {
            // Rows 199, 200, 299 and 300 fix success as 200 to 299 inclusive; the content is null,
            // so HasError depends on the status alone.
            Assert.Equal(hasError, new RestResponse<Empty>(null, status).HasError);
        }

        [Fact]
        public void Logger_keeps_every_line_with_level_and_tag()
        {
            // Tag is the default; Info's second argument replaces it for that one line, as the
            // expected INF X shows.
            var logger = new Logger { Tag = "T" };
            logger.Debug("d");
            logger.Info("i", "X");
            logger.Warn("w");
            logger.Error("e");

            var expected = new[] { "DBG T: d", "INF X: i", "WRN T: w", "ERR T: e" };
            Assert.Equal(expected.Length, logger.LogLines.Count);
            // Each line must start with a time of day in milliseconds and a space; Regex.Escape
            // keeps the expected text literal.
            for (var i = 0; i < expected.Length; i++)
                Assert.Matches(@"^\d\d:\d\d:\d\d\.\d{3} " + Regex.Escape(expected[i]) + "$", logger.LogLines[i]);
        }

        [Theory]
        [InlineData("m", true, "m: ")]
        [InlineData("", true, "")]
        [InlineData(null, true, "")]
        [InlineData("m", false, "m")]
        public void Logger_error_with_exception_formats_message(string message, bool withException, string prefix)
        {
            var logger = new Logger { Tag = "T" };
            // Rows: a message with an exception is joined by ": "; an empty or null message leaves
            // only the exception text; no exception leaves only the message.
            var exception = withException ? new InvalidOperationException("boom") : null;
            logger.Error(message, exception);
            var expected = "ERR T: " + prefix + (exception?.ToString() ?? "");
            // Assert.Single also checks that Error writes exactly one line even when it is given
            // an exception.
            Assert.EndsWith(expected, Assert.Single(logger.LogLines));
        }
    }
}
