/*
 * Trip lifecycle states; TripHandler casts these to and from each trip's integer Status.
 */
namespace MDTWeb.Enums
{
    public enum TripStatus
    {
        Pending = 0,
        Accepted = 1,
        Rejected = 2,
        Cancelled = 3,
        Stopped = 4,
        Started = 5
    }
}
