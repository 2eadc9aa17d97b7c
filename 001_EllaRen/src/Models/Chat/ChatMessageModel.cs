/*
 * Wraps a ChatMessage for binding and keeps its own IsCancelled flag, copied from the message when
 * the model is built. Later changes to the model's flag are held in the field and are not written
 * back to ChatMessage.
 */
using EllaRen.Models.Chat.CheckList;
using MDTWeb;
using MDTWeb.Models.Chat;

namespace EllaRen.Models.Chat
{
    public class ChatMessageModel : Bindable
    {
        private ChatMessage chatMessage;
        private bool isCancelled;

        public ChatMessageModel() { }

        /// <summary>
        /// A null message leaves ChatMessage null and IsCancelled false.
        /// </summary>
        public ChatMessageModel(ChatMessage chatMessage)
        {
            if (chatMessage == null)
            {
                return;
            }

            ChatMessage = chatMessage;
            IsCancelled = chatMessage.IsCancelled;
        }

        public ChatMessage ChatMessage
        {
            get => this.chatMessage;
            set => SetPropertyAndNotifyChanged(ref this.chatMessage, value);
        }

        public bool IsCancelled
        {
            get => this.isCancelled;
            set => SetPropertyAndNotifyChanged(ref this.isCancelled, value);
        }

        /// <summary>
        /// Needs ChatMessage to be set.
        /// </summary>
        public override string ToString()
        {
            return ChatMessage.ToString();
        }
    }
}
