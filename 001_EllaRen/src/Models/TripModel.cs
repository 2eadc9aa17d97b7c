/*
 * Wraps a domain Trip in a bindable model whose setters raise change notifications. It copies the
 * trip's scalar fields, builds pickup and drop-off address models, collects the navigable
 * addresses and keeps only the phone numbers that fit the trip's status. Equality and hashing rest
 * only on TripId. Ordering puts pending trips first and then sorts by pickup time. WrapTrip
 * chooses the pending subtype when one is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MDTWeb;
using MDTWeb.Enums;
using MDTWeb.Models;
using MDTWeb.Models.PhoneNumbers;

namespace EllaRen.Models
{
    /// <summary>
    /// Wrapper around mdt's base Trip domain model, containing additional information specifically
    /// geared toward driver/display purposes.
    /// </summary>
    public class TripModel : Bindable, IEquatable<TripModel>, IComparable<TripModel>, IComparable
    {
        /// <summary>
        /// Backing fields for the notifying properties; in this class they are written only through
        /// SetPropertyAndNotifyChanged.
        /// </summary>
        private int tripId;
        private int orderNumber;
        private int? combinationNumber;
        private DateTime? pickupTime;
        private string travelerName;
        private AddressModel pickUp;
        private AddressModel dropOff;
        private TripStatus tripStatus;
        private IEnumerable<PhoneNumberModel> phoneNumbers;
        private string comment;
        private IEnumerable<NavigableAddress> navigableAddresses;
        private bool hasBottomMargin;
        private bool isInTripGroup;

        /// <summary>
        /// Stores the trip, then copies its values through the notifying setters; a null trip makes
        /// FromTrip throw, so no instance is returned.
        /// </summary>
        public TripModel(Trip trip)
        {
            Trip = trip;
            FromTrip(trip);
        }

        /// <summary>
        /// Pending trips are wrapped as PendingTripModel with App.ServerSyncDiff; every other
        /// status, and a null trip, goes to the base constructor, where a null trip throws
        /// ArgumentNullException.
        /// </summary>
        public static TripModel WrapTrip(Trip trip)
        {
            if (trip != null && trip.TripStatus == TripStatus.Pending)
            {
                return new PendingTripModel(trip, App.ServerSyncDiff);
            }

            return new TripModel(trip);
        }

        /// <summary>
        /// Holds the trip given to the constructor and is get-only, so a later FromTrip call with
        /// another trip refreshes the copied values but not this reference.
        /// </summary>
        public Trip Trip { get; }
        public int TripId { get => tripId; set => SetPropertyAndNotifyChanged(ref tripId, value); }
        public int OrderNumber { get => orderNumber; set => SetPropertyAndNotifyChanged(ref orderNumber, value); }
        public int? CombinationNumber { get => combinationNumber; set => SetPropertyAndNotifyChanged(ref combinationNumber, value); }
        public DateTime? PickUpTime { get => pickupTime; set => SetPropertyAndNotifyChanged(ref pickupTime, value); }
        public string TravelerName { get => travelerName; set => SetPropertyAndNotifyChanged(ref travelerName, value); }
        public AddressModel PickUp { get => pickUp; set => SetPropertyAndNotifyChanged(ref pickUp, value); }
        public AddressModel DropOff { get => dropOff; set => SetPropertyAndNotifyChanged(ref dropOff, value); }
        public TripStatus TripStatus { get => tripStatus; set => SetPropertyAndNotifyChanged(ref tripStatus, value); }
        public IEnumerable<PhoneNumberModel> PhoneNumbers { get => phoneNumbers; set => SetPropertyAndNotifyChanged(ref phoneNumbers, value); }
        public string Comment { get => comment; set => SetPropertyAndNotifyChanged(ref comment, value); }
        public IEnumerable<NavigableAddress> NavigableAddresses { get => navigableAddresses; set => SetPropertyAndNotifyChanged(ref navigableAddresses, value); }
        public bool HasBottomMargin { get => hasBottomMargin; set => SetPropertyAndNotifyChanged(ref hasBottomMargin, value); }
        public bool IsInTripGroup { get => isInTripGroup; set => SetPropertyAndNotifyChanged(ref isInTripGroup, value); }

        public void FromTrip(Trip trip)
        {
            // The check runs before any setter, so a failed call leaves all current values and
            // notifications untouched.
            if (trip == null)
            {
                throw new ArgumentNullException("Argument trip cannot be null");
            }

            TripId = trip.Id;
            OrderNumber = trip.OrderNumber;
            CombinationNumber = trip.CombinationNumber;
            PickUpTime = trip.PickUpTime;
            TravelerName = trip.TravelerName;
            TripStatus = trip.TripStatus;

            // Both address models must exist before SetNavigableAddresses runs, and passing them
            // in this order makes the pickup entry come before the drop-off entry.
            PickUp = new AddressModel(trip.PickUpAddress, trip.PickUpLocation, trip.PickUpLatitude, trip.PickUpLongitude);
            DropOff = new AddressModel(trip.DropOffAddress, trip.DropOffLocation, trip.DropOffLatitude, trip.DropOffLongitude);
            SetNavigableAddresses(PickUp, DropOff);

            // Numbers are gathered in full and then narrowed by status, so changing TripStatus
            // through its setter alone does not refresh PhoneNumbers; FromTrip must run again for
            // that.
            var allPhoneNumbers = TripPhoneNumberManager.PhoneNumbersFromTrip(trip);
            PhoneNumbers = TripPhoneNumberManager.NumbersForTripStatus(allPhoneNumbers.ToList(), trip.TripStatus);

            Comment = trip.Comment;
        }

        /// <summary>
        /// Keeps the given order and skips any address whose navigable text is null, empty or
        /// whitespace, so a valid pickup with a blank drop-off yields one entry.
        /// </summary>
        public void SetNavigableAddresses(params AddressModel[] addressModels)
        {
            var list = new List<NavigableAddress>();
            foreach (var addressModel in addressModels)
            {
                string navigable = addressModel.GetNavigableAddress();
                string coordinates = addressModel.GetCoordinateString();

                if (!string.IsNullOrWhiteSpace(navigable))
                {
                    list.Add(new NavigableAddress(navigable, coordinates));
                }
            }

            // Replaces the whole sequence with a new list instead of changing the old one in
            // place.
            NavigableAddresses = list;
        }

        public bool Equals(TripModel other)
        {
            // For a null other, the lifted comparison of an int with a null int? is false, so no
            // model equals null.
            return this.TripId == other?.TripId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TripModel);
        }

        public override int GetHashCode()
        {
            // Uses only TripId, as Equals does, so two models of the same trip land in the same
            // hash bucket even when their other fields differ.
            return 1286292927 + TripId.GetHashCode();
        }

        public override string ToString()
        {
            // Shows the order number, not the trip id that equality uses.
            return $"{ nameof(TripModel) } { this.OrderNumber }";
        }

        /// <summary>
        /// Pending trips sort before all others; within the same group, trips without a pickup
        /// time come first, then trips by ascending pickup time. A pending trip at 10:00
        /// therefore precedes a non-pending one at 08:00.
        /// </summary>
        public int CompareTo(TripModel other)
        {
            // Any model sorts after null.
            if (other == null)
            {
                return 1;
            }

            if (this.TripStatus != TripStatus.Pending && other.TripStatus == TripStatus.Pending)
            {
                return 1;
            }
            else if (this.TripStatus == TripStatus.Pending && other.TripStatus != TripStatus.Pending)
            {
                return -1;
            }

            // For example, this at 09:00 against other with no time returns 1, so the trip without
            // a time comes first.
            if (this.PickUpTime != null)
            {
                if (other.PickUpTime == null)
                {
                    return 1;
                }
            }

            if (this.PickUpTime == null)
            {
                if (other.PickUpTime != null)
                {
                    return -1;
                }
            }

            // If both times are null the trips tie; past this point both times must be present,
            // because every null case has already returned.
            if (this.PickUpTime == null)
            {
                if (other.PickUpTime == null)
                {
                    return 0;
                }
            }

            return this.PickUpTime.Value.CompareTo(other.PickUpTime.Value);
        }

        public int CompareTo(object obj)
        {
            // Any other argument, null included, throws NotImplementedException instead of
            // returning an order.
            if (obj is TripModel trip)
            {
                return CompareTo(trip);
            }
            throw new NotImplementedException();
        }
    }
}
