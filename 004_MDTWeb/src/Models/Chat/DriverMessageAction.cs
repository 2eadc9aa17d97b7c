/*
 * Bindable base for driver actions, each tied to a chat message by MessageId.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MDTWeb.Models.Chat
{
    public abstract class DriverMessageAction : Bindable
    {
        [ForeignKey(typeof(ChatMessage))]
        public int MessageId { get; set; }
    }
}
