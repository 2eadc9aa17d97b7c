using SQLite;

namespace MDTWeb.Models.Chat
{
    public class DriverResponse : DriverMessageAction
    {
        [PrimaryKey]
        public int Id { get; set; }

        public override bool Equals(object obj)
        {
            // Equality compares MessageId while the hash uses Id, so equal responses can hash
            // differently.
            if (this != null && obj is DriverResponse otherResponse) return MessageId == otherResponse.MessageId;
            return false;
        }

        public override int GetHashCode()
        {
            return 212258449 + Id.GetHashCode();
        }
    }
}
