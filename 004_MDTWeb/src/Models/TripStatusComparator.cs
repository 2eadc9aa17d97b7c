/*
 * Treats two trips as equal only when x == y holds and their statuses match; the hash uses only
 * the Id, and a null trip hashes to the seed value.
 */
using MDTWeb.Models;
using System.Collections.Generic;

namespace MDTWeb.Models
{
    public class TripStatusComparator : IEqualityComparer<Trip>
    {
        public bool Equals(Trip x, Trip y)
        {
            return (x == y) && x?.Status == y?.Status;
        }

        public int GetHashCode(Trip trip)
        {
            var hashCode = -115684325;
            if (trip != null)
            {
                hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(trip.Id);
            }
            return hashCode;
        }
    }
}
