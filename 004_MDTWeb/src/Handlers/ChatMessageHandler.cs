/*
 * Wraps the chat endpoints: each method checks the client, builds a request from its base address,
 * and sends it as a GET or a POST. Only fetching new messages has a side effect: it raises
 * ChatMessagesAdded with the batch before returning the response, so subscribers see messages as
 * they arrive. The POST methods do not await; they return the client's task directly. The
 * event-args type carries either a batch of messages or an error text.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using SolneTor.Rest;
using MDTWeb.Models.Chat;
using MDTWeb.Service;
using MDTWeb.Service.Requests;

namespace MDTWeb.Handlers
{
	public class ChatMessageHandler : IChatMessageHandler
    {
        public static ChatMessageHandler Instance { get;  } = new ChatMessageHandler();

        /// <summary>
        /// Raised from GetChatMessages only for batches that have no error and are not empty,
        /// before the response reaches the caller.
        /// </summary>
        public event ChatMessageAddedEvent ChatMessagesAdded;

        public async Task<RestResponse<IEnumerable<ChatMessage>>> GetChatMessages(IMDTWebClient client, DateTime? lastUpdated)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            // A null lastUpdated is passed to the request builder unchanged.
            var request = MDTWebRequestMessage.GetNewChatMessages(client.BaseAddress, lastUpdated);
            var response = await client.GetAsync<IEnumerable<ChatMessage>>(request);

            if (!response.HasError)
            {
                var newChatMessages = response.Content;
                // An empty batch raises nothing, so handlers never receive an empty list from this
                // path.
                if (newChatMessages.Any())
                {
                    OnChatChanged(newChatMessages);
                }
            }
            return response;
        }

        public Task<RestResponse<Empty>> SendChatMessage(IMDTWebClient client, string message)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var request = MDTWebRequestMessage.SendChatMessage(client.BaseAddress, new ChatMessageModel(message));
            return client.PostAsync<Empty>(request);
        }

        public Task<RestResponse<Empty>> RespondToDriverMessage(IMDTWebClient client, int messageId)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var request = MDTWebRequestMessage.RespondToDriverMessage(client.BaseAddress, messageId);
            return client.PostAsync<Empty>(request);
        }

        public Task<RestResponse<Empty>> ConfirmRead(IMDTWebClient client, int[] messageIds)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var request = MDTWebRequestMessage.ConfirmRead(client.BaseAddress, messageIds);
            return client.PostAsync<Empty>(request);
        }

        public Task<RestResponse<Empty>> RespondToCheckListMessage(IMDTWebClient client, int id, IEnumerable<DriverCheckListAnswerValue> answerValues)
        {
            // Both client and answerValues must be non-null before the request is built.
            if (client == null || answerValues == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var request = MDTWebRequestMessage.RespondToCheckListMessage(client.BaseAddress, id, answerValues);
            return client.PostAsync<Empty>(request);
        }

        /// <summary>
        /// With no subscribers, the null-conditional call does nothing.
        /// </summary>
        protected void OnChatChanged(IEnumerable<ChatMessage> newChatMessages) => ChatMessagesAdded?.Invoke(newChatMessages);
	}

    public class ChatMessagesAddedEventArgs : EventArgs
    {
        public ChatMessagesAddedEventArgs(IEnumerable<ChatMessage> newChatMessages)
        {
            NewChatMessages = newChatMessages;
        }

        public ChatMessagesAddedEventArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public IEnumerable<ChatMessage> NewChatMessages { get; }

        public string ErrorMessage { get; }

        /// <summary>
        /// True when the error constructor got a non-empty string; the batch constructor leaves
        /// ErrorMessage null, so HasError is then false.
        /// </summary>
        public bool HasError => !String.IsNullOrEmpty(ErrorMessage);
    }
}
