/*
 * Request body for a sent chat message, holding only its text.
 */
namespace MDTWeb.Models.Chat
{
    public class ChatMessageModel
    {
        public ChatMessageModel(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}
