/*
 * Trip assigned to a shift, holding traveler, pick-up and drop-off details with optional
 * coordinates. Status and payment are stored as raw integers, which the TripStatus and PaymentType
 * properties cast to enums on each read. Equality and the hash go by Id only, and ToString shows
 * the order number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MDTWeb.Enums;

namespace MDTWeb.Models
{
    public class Trip : EntityBaseModel, IEquatable<Trip>
    {
        public int Id { get; set; }

        public string TravelerName { get; set; }

        public string TravelerPhone { get; set; }

        public string PickUpPhone { get; set; }

        public string DropOffPhone { get; set; }

        public string PickUpAddress { get; set; }

        public string DropOffAddress { get; set; }

        public string PickUpLocation { get; set; }

        public string DropOffLocation { get; set; }

        public double? PickUpLatitude { get; set; }

        public double? DropOffLatitude { get; set; }

        public double? PickUpLongitude { get; set; }

        public double? DropOffLongitude { get; set; }

        public int OrderNumber { get; set; }

        public int? CombinationNumber { get; set; }

        public DateTime? PickUpTime { get; set; }

        /// <summary>
        /// There is no range check, so any stored Status is cast, even one that no TripStatus
        /// member names.
        /// </summary>
        public TripStatus TripStatus => (TripStatus)Status;

        public int Status { get; set; }

        public string Comment { get; set; }

        public int ShiftId { get; set; }

        /// <summary>
        /// True for both Started and Stopped, so a trip still counts as started after it has
        /// stopped.
        /// </summary>
        public bool HasStarted => TripStatus == TripStatus.Started || TripStatus == TripStatus.Stopped;

        public int? CustomerAmount { get; set; }

        public int? PaymentTypeValue { get; set; }

        /// <summary>
        /// A null PaymentTypeValue reads as PaymentType.Unknown; a present value is cast as it is.
        /// </summary>
        public PaymentType PaymentType => PaymentTypeValue.HasValue ? (PaymentType)PaymentTypeValue.Value : PaymentType.Unknown;

        #region IEquatable

        /// <summary>
        /// A null other is never equal, and any two trips with the same Id are equal whatever their
        /// other fields hold.
        /// </summary>
        public bool Equals(Trip otherTrip)
        {
            return otherTrip != null && Id == otherTrip.Id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Trip);
        }

        public override int GetHashCode()
        {
            var hashCode = -115684325;
            hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(Id);
            return hashCode;
        }

        #endregion

        public override string ToString()
        {
            // Invariant culture keeps the text independent of the current culture, so order number
            // 1234 becomes "1234".
            return OrderNumber.ToString(CultureInfo.InvariantCulture);
        }
    }
}
