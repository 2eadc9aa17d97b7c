/*
 * Answers MDT web client calls in memory instead of over HTTP. GetAsync and PostAsync match the
 * request's string form against path segments through UrlContains and pick a mock handler; when
 * nothing matches they throw NotImplementedException. NewAccessTokenRequest, or the public setter,
 * assigns TestUser. Its account, trips and chat list are the state most handlers read and change.
 * Chat handlers change TestUser.Chat in place, then push the whole list through
 * MockedChatMessageHandler.Instance so listeners see the change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using EllaRen.Mocking.Providers;
using EllaRen.ViewModels;
using SolneTor;
using SolneTor.Models;
using SolneTor.Parsing.Json;
using SolneTor.Rest;
using SolneTor.Rest.OAuth;
using MDTWeb.Enums;
using MDTWeb.Models;
using MDTWeb.Models.Chat;
using MDTWeb.Service;
using MDTWeb.Service.Requests;


namespace EllaRen.Mocking
{
    public class MockedMDTWebClient : IMDTWebClient
    {
        /// <summary>
        /// Minimum new-password length checked by MockChangePassword; a shorter password yields the
        /// error text password_required_length,8.
        /// </summary>
        public static readonly int MinPasswordLength = 8;

        private readonly ILogger logger = ViewModelLocator.Resolve<ILogger>();
        /// <summary>
        /// Every successful login hands out this same token instance.
        /// </summary>
        private readonly AccessTokenModel validAccessTokenModel = new AccessTokenModel
        {
            AccessToken = "123",
            RefreshToken = "321",
            ExpiresIn = 999999,
            TokenType = "Token"
        };

        public MockedMDTWebClient(Uri baseAddress, Uri tokenUri)
        {
            BaseAddress = baseAddress;
            TokenUri = tokenUri;
            DeviceToken = "DeviceToken!";
        }

        public Uri TokenUri { get; set; }
        /// <summary>
        /// Null until NewAccessTokenRequest or the setter assigns it. The chat send, respond,
        /// checklist and confirm-read handlers throw NullReferenceException while it is null.
        /// </summary>
        public TestUser TestUser { get; set; }
        public Uri BaseAddress { get; set; }
        public string DeviceToken { get; set; }
        /// <summary>
        /// Always default(DateTime), regardless of any request made.
        /// </summary>
        public DateTime ServerDate => default(DateTime);
        public UserAgent UserAgent { get; set; }

        public void CancelPendingRequests()
        {
            throw new NotImplementedException();
        }

        public Task<RestResponse<T>> DeleteAsync<T>(HttpRequestMessage requestMessage)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only MDTWebRequestMessage requests are recognised; any other request type, or an
        /// unmatched URL, ends in NotImplementedException. Convert.ChangeType returns the mock
        /// response unchanged only when its type already equals RestResponse&lt;T&gt;. So T must
        /// match the mocked payload, for example List&lt;Trip&gt; for trip/active, or the
        /// conversion throws.
        /// </summary>
        public Task<RestResponse<T>> GetAsync<T>(HttpRequestMessage requestMessage)
        {
            if (requestMessage is MDTWebRequestMessage mdtWebRequestMessage)
            {
                logger.Info($"{mdtWebRequestMessage}");
                // Segments must match whole and with case: a string form ending in /chat/messages
                // matches, while /chat/messageslist would not.
                if (mdtWebRequestMessage.UrlContains(new []{"chat", "messages"}))
                {
                    return Task.Run(() => (RestResponse<T>) Convert.ChangeType(MockChat(), typeof(RestResponse<T>)));
                }
                if (mdtWebRequestMessage.UrlContains(new[] { "user", "GetUserAccount" }))
                {
                    return Task.Run(() => (RestResponse<T>) Convert.ChangeType(MockGetUserAccount(), typeof(RestResponse<T>)));
                }
                if (mdtWebRequestMessage.UrlContains(new[] { "trip", "active" }))
                {
                    return Task.Run(() => (RestResponse<T>)Convert.ChangeType(MockTrips(), typeof(RestResponse<T>)));
                }
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// The password argument is not examined. Success depends only on the found user's
        /// HasValidAccessToken flag.
        /// </summary>
        public Task<RestResponse<AccessTokenModel>> NewAccessTokenRequest(Uri tokenUri, string username, string password)
        {
            TestUser = TestData.Find(username);
            return Task.Run(() => MockAccessTokenRequest(TestUser.HasValidAccessToken));
        }

        /// <summary>
        /// ChangePassword answers with RestResponse&lt;IEnumerable&lt;string&gt;&gt;. Every other
        /// branch yields RestResponse&lt;Empty&gt;, so for them T must be Empty.
        /// </summary>
        public async Task<RestResponse<T>> PostAsync<T>(HttpRequestMessage requestMessage)
        {
            if(requestMessage is MDTWebRequestMessage mdtWebRequestMessage)
            {
                logger.Info($"{mdtWebRequestMessage}");
                if (mdtWebRequestMessage.UrlContains(new[] {"user", "ChangePassword"}))
                {
                    return (RestResponse<T>) Convert.ChangeType(
                        await MockChangePassword(requestMessage),
                        typeof(RestResponse<T>));
                }

                // The checks below are not exclusive; if several match, the last assignment wins.
                // Because segments match whole, chat/respondchecklist does not also trigger the
                // chat/respond branch.
                var task = default(Task<RestResponse<Empty>>);
                if (mdtWebRequestMessage.UrlContains(new[] { "trip", "accept"}))
                {
                    task = GenericRestResponse();
                }
                if (mdtWebRequestMessage.UrlContains(new[] { "trip", "reject" }))
                {
                    task = GenericRestResponse();
                }
                if (mdtWebRequestMessage.UrlContains(new[] { "trip", "NoShow" }))
                {
                    task = GenericRestResponse();
                }
                if (mdtWebRequestMessage.UrlContains(new[] {"chat", "send"}))
                {
                    task = MockSendChatMessageAsync(requestMessage);
                }
                if (mdtWebRequestMessage.UrlContains(new[] { "chat", "respond" }))
                {
                    task = MockSendChatResponseAsync(requestMessage);
                }
                if (mdtWebRequestMessage.UrlContains(new[] { "chat", "respondchecklist" }))
                {
                    task = MockSendCheckListResponseAsync(requestMessage);
                }
                if (mdtWebRequestMessage.UrlContains(new[] { "chat", "confirmread" }))
                {
                    task = MockSendChatConfirmReadAsync(requestMessage);
                }
                if (mdtWebRequestMessage.UrlContains(new[] { "user", "ForgotPassword"}))
                {
                    task = GenericRestResponse();
                }
                // A null task means no branch matched, so control falls through to
                // NotImplementedException.
                if (task != null)
                {
                    return (RestResponse<T>)Convert.ChangeType(await task, typeof(RestResponse<T>));
                }
            }
            throw new NotImplementedException();
        }

        public Task<RestResponse<T>> PutAsync<T>(HttpRequestMessage requestMessage)
        {
            throw new NotImplementedException();
        }

        public Task<RestResponse<string>> RegisterDevice()
        {
            return Task.Run(() => MockRegister());
        }

        public Task<RestResponse<string>> UnregisterDevice(string oldDeviceToken)
        {
            return Task.Run(() => MockUnregister());
        }

        /// <summary>
        /// Success returns status 200 with validAccessTokenModel. Failure returns 401 with no body
        /// and the error text invalid_grant.
        /// </summary>
        private RestResponse<AccessTokenModel> MockAccessTokenRequest(bool shouldSucceed)
        {
            if (shouldSucceed)
            {
                return new RestResponse<AccessTokenModel>(validAccessTokenModel, 200);
            }

            return new RestResponse<AccessTokenModel>(401, null, "invalid_grant");
        }

        private RestResponse<string> MockRegister()
        {
            return new RestResponse<string>("Register", 200);
        }

        private RestResponse<string> MockUnregister()
        {
            return new RestResponse<string>("Unregister", 200);
        }

        /// <summary>
        /// Reads TestUser.AccountInfo directly, so TestUser must be assigned before this request.
        /// </summary>
        private RestResponse<UserAccount> MockGetUserAccount()
        {
            return new RestResponse<UserAccount>(TestUser.AccountInfo, 200);
        }

        /// <summary>
        /// A known user without a trip list gets 401 device_not_found. Otherwise the user's trips
        /// come back with status 200.
        /// </summary>
        private RestResponse<List<Trip>>MockTrips()
        {
            if (TestUser != null && TestUser.Trips == null)
            {
                return new RestResponse<List<Trip>>(401, null, "device_not_found");
            }
            return new RestResponse<List<Trip>>(TestUser.Trips, 200);
        }

        /// <summary>
        /// Returns an already completed task with no body. It serves POSTs that have no simulated
        /// effect: trip accept, reject, NoShow and ForgotPassword.
        /// </summary>
        private Task<RestResponse<Empty>> GenericRestResponse(int statusCode = 200)
        {
            return Task.FromResult(new RestResponse<Empty>(null, statusCode));
        }
        /// <summary>
        /// Parses the JSON body as ChangePasswordModel and checks it against TestUser.Password and
        /// MinPasswordLength. Both errors are collected, but only the first goes into the 400
        /// response. A wrong old password plus the new password "abc" yields password_incorrect.
        /// With no errors it answers 200 with the empty error list. TestUser.Password itself is
        /// left unchanged.
        /// </summary>
        private async Task<RestResponse<IEnumerable<string>>> MockChangePassword(HttpRequestMessage requestMessage)
        {
            var ValidationErrors = new List<string>();

            var content = await requestMessage.Content.ReadAsStringAsync();
            var requestedPasswordChange = new DefaultJsonParser().FromString<ChangePasswordModel>(content);

            if (requestedPasswordChange.OldPassword != TestUser.Password)
            {
                ValidationErrors.Add("password_incorrect");
            }

            if (requestedPasswordChange.NewPassword.Length < MinPasswordLength)
            {
                ValidationErrors.Add($"password_required_length,{MinPasswordLength}");
            }
            
            var response = new RestResponse<IEnumerable<string>>(ValidationErrors, 200);
            if (ValidationErrors.Any())
            {
                var firstError = ValidationErrors.First();
                response = new RestResponse<IEnumerable<string>>(400, null, firstError);
            }
            return response;
        }


        /// <summary>
        /// A known user whose Chat is null gets 401 device_not_found. With no user at all, the
        /// shared TestData.TestChatMessages list is served instead.
        /// </summary>
        private RestResponse<IEnumerable<ChatMessage>> MockChat()
        {
            if (TestUser != null && TestUser.Chat == null)
            {
                return new RestResponse<IEnumerable<ChatMessage>>(401, null, "device_not_found");
            }

            var chat = TestUser?.Chat ?? TestData.TestChatMessages;
            // Clearing driver responses on every fetch makes driver messages show as
            // unanswered again.
            foreach (var chatMessage in chat.Where(it => it.ChatMessageType == ChatMessageType.DriverMessage))
            {
                chatMessage.DriverResponses = new List<DriverResponse>();
            }
            return new RestResponse<IEnumerable<ChatMessage>>(chat, 200);
        }

        /// <summary>
        /// Returns one past the highest existing Id, or 1 for an empty list: ids 3 and 7 give 8.
        /// Gaps below the maximum are never reused.
        /// </summary>
        private static int GetNextMessageId(List<ChatMessage> chatMessages)
        {
            if (chatMessages == null)
            {
                throw new ArgumentNullException("chatMessages should have been initialzed.");
            }

            if (chatMessages.Any())
            {
                return chatMessages.Max(it => it.Id) + 1;
            }

            return 1;
        }

        /// <summary>
        /// Marks the DriverCheckList message whose id ends the request URI as submitted;
        /// .../chat/respondchecklist/42 targets id 42. An unknown id changes nothing but still
        /// raises the chat-changed notification.
        /// </summary>
        private async Task<RestResponse<Empty>> MockSendCheckListResponseAsync(HttpRequestMessage requestMessage)
        {
            if (TestUser == null)
            {
                throw new NullReferenceException($"{TestUser} can't be null");
            }

            // Waits 1.5 seconds before touching the chat, so callers see a delayed reply.
            await Task.Delay(1500);
            // A final segment that is not an integer makes Convert.ToInt32 throw FormatException.
            var messageId = Convert.ToInt32(requestMessage.RequestUri.ToString().Split('/').LastOrDefault(), CultureInfo.InvariantCulture);
            var checkList = TestUser.Chat.Where(it => it.ChatMessageType ==
                ChatMessageType.DriverCheckList).FirstOrDefault(it => it.Id == messageId);
            if (checkList != null)
            {
                checkList.Submitted = true;
            }
            MockedChatMessageHandler.Instance.TriggerChatMessageChanged(TestUser.Chat);

            return new RestResponse<Empty>(null, 200);
        }

        /// <summary>
        /// Gives the DriverMessage whose id ends the URI a single driver response, so it counts as
        /// answered until the next MockChat call clears it. An unknown id still raises the
        /// notification.
        /// </summary>
        private async Task<RestResponse<Empty>> MockSendChatResponseAsync(HttpRequestMessage requestMessage)
        {
            if (TestUser == null)
            {
                throw new NullReferenceException($"{TestUser} can't be null");
            }

            await Task.Delay(1500);
            var messageId = Convert.ToInt32(requestMessage.RequestUri.ToString().Split('/').LastOrDefault(), CultureInfo.InvariantCulture);
            var reply = TestUser.Chat.Where(it => it.ChatMessageType ==
                ChatMessageType.DriverMessage).FirstOrDefault(it => it.Id == messageId);
            if (reply != null)
            {
                reply.DriverResponses = new List<DriverResponse>()
                {
                    new DriverResponse
                    {
                        Id = 0,
                        MessageId = messageId,
                    }
                };
            }
            MockedChatMessageHandler.Instance.TriggerChatMessageChanged(TestUser.Chat);

            return new RestResponse<Empty>(null, 200);
        }

        /// <summary>
        /// Reads a JSON array of message ids from the body and stamps each matching message's
        /// ReadTime with the current UTC time. The notification fires once per matched message, and
        /// not at all when no id matches.
        /// </summary>
        private async Task<RestResponse<Empty>> MockSendChatConfirmReadAsync(HttpRequestMessage requestMessage)
        {
            if (TestUser == null)
            {
                throw new NullReferenceException($"{TestUser} can't be null");
            }

            await Task.Delay(1500);
            var requestContent = await requestMessage.Content.ReadAsStringAsync();
            var ids = new DefaultJsonParser().FromString<int[]>(requestContent);
            foreach (var message in TestUser.Chat.Where(it => ids.Contains(it.Id)))
            {
                message.ReadTime = DateTime.UtcNow;
                MockedChatMessageHandler.Instance.TriggerChatMessageChanged(TestUser.Chat);
            }

            return new RestResponse<Empty>(null, 200);
        }

        /// <summary>
        /// Builds a SentChatMessage from the body's Message text, with the next free id and current
        /// UTC send and update times. Unlike the other chat handlers, it has no delay and creates
        /// the chat list when it is absent.
        /// </summary>
        private async Task<RestResponse<Empty>> MockSendChatMessageAsync(HttpRequestMessage requestMessage)
        {
            if (TestUser == null)
            {
                throw new NullReferenceException($"{TestUser} can't be null");
            }

            var content = await requestMessage.Content.ReadAsStringAsync();
            var model = new DefaultJsonParser().FromString<ChatMessageModel>(content);

            if (TestUser.Chat == null)
            {
                TestUser.Chat = new List<ChatMessage>();
            }
            var newId = GetNextMessageId(TestUser.Chat);
            var chatMessage = new ChatMessage
            {
                Id = newId,
                Message = model.Message,
                MessageType = (int)ChatMessageType.SentChatMessage,
                LastUpdated = DateTime.UtcNow,
                LastSendTime = DateTime.UtcNow
            };
            TestUser.Chat.Add(chatMessage);

            MockedChatMessageHandler.Instance.TriggerChatMessageChanged(TestUser.Chat);
            return new RestResponse<Empty>(null, 200);
        }
    }
}
