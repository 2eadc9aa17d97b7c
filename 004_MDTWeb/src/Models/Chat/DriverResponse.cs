/*
 * A stored driver response, compared by the message it answers rather than by its Id.
 */
using SQLite;

namespace MDTWeb.Models.Chat
{
    public class DriverResponse : DriverMessageAction
    {
        [PrimaryKey]
        public int Id { get; set; }

        public override bool Equals(object obj)
        {
            // Equality compares MessageId, and so does the hash.
            if (obj is DriverResponse otherResponse) return MessageId == otherResponse.MessageId;
            return false;
        }

        public override int GetHashCode()
        {
            // Responses to one message with different Ids are equal, so a set keeps only one of
            // them.
            return 212258449 + MessageId.GetHashCode();
        }
    }
}
