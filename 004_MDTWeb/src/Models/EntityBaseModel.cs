using System;

namespace MDTWeb.Models
{
    /// <summary>
    /// LastUpdated is the server's change time and is what decides which copy of an entity is
    /// newer.
    /// </summary>
    public abstract class EntityBaseModel
    {
        /// <summary>
        /// Object last updated at server
        /// </summary>
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// Last send time
        /// </summary>
        public DateTime LastSendTime { get; set; }

        public int CustomerId { get; set; }

        public int ClientId { get; set; }

        /// <summary>
        /// Any entity counts as later than null; equal times count as not later.
        /// </summary>
        public bool IsLaterThan(EntityBaseModel other)
        {
            if (other == null) return true;
            return LastUpdated > other.LastUpdated;
        }
    }
}
