/*
 * A single shared chat handler that lets the mock client call the inherited OnChatChanged with the
 * full, updated chat list.
 */
using System.Collections.Generic;
using MDTWeb.Handlers;
using MDTWeb.Models.Chat;

namespace EllaRen.Mocking
{
    public class MockedChatMessageHandler : ChatMessageHandler
    {
        public static MockedChatMessageHandler Instance { get; } = new MockedChatMessageHandler();

        public void TriggerChatMessageChanged(IEnumerable<ChatMessage> newChatMessages)
        {
            OnChatChanged(newChatMessages);
        }
    }
}
