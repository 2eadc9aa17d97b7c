/*
 * Groups trips that share a combination number, taken from the first trip, and sorts groups by
 * comparing their first trips. UpdateDisplay sets each trip's grouping and bottom-margin flags
 * based on how many trips the group holds. Nothing in this class calls it, so it has to be run
 * after membership changes.
 */
using System.Collections.ObjectModel;
using System.Linq;
using EllaRen.Models.Chat;

namespace EllaRen.Models
{
    public class TripGroupModel : ObservableCollection<TripModel>, System.IComparable<TripGroupModel>
    {
        public int? CombinationNumber { get; set; }

        public TripGroupModel(TripModel trip)
            : this(new[] { trip })
        {
        }

        /// <summary>
        /// Needs at least one trip because the first trip's CombinationNumber is read directly. The
        /// trips sequence is enumerated twice, once by the base and once here.
        /// </summary>
        public TripGroupModel(System.Collections.Generic.IEnumerable<TripModel> trips)
            : base(trips)
        {
            CombinationNumber = trips.FirstOrDefault().CombinationNumber;
        }

        /// <summary>
        /// A null other group, or an empty group on either side, compares as equal.
        /// </summary>
        public int CompareTo(TripGroupModel other)
        {
            if (other != null)
            {
                var firstTrip = this.FirstOrDefault();
                var otherTrip = other.FirstOrDefault();

                if (firstTrip != null && otherTrip != null)
                {
                    return firstTrip.CompareTo(otherTrip);
                }
            }

            return 0;
        }

        /// <summary>
        /// A single trip is shown on its own with a bottom margin. In a larger group every trip is
        /// flagged as grouped and only the last gets the margin: with 3 trips, indices 0 and 1 have
        /// no margin and index 2 does. An empty group is left unchanged.
        /// </summary>
        public void UpdateDisplay()
        {
            if (Count == 1)
            {
                var trip = this.FirstOrDefault();
                trip.IsInTripGroup = false;
                trip.HasBottomMargin = true;
            }
            else if (Count > 1)
            {
                for (var i = 0; i < Count; i++)
                {
                    this[i].IsInTripGroup = true;
                    this[i].HasBottomMargin = (i == Count - 1);
                }
            }
        }
    }
}
