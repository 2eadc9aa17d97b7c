using System;
using MDTWeb.Models;

namespace EllaRen.Models
{
    /// <summary>
    /// A trip offered to the driver, to be accepted or refused before its countdown runs out.
    /// </summary>
    public class PendingTripModel : TripModel
    {
        private int countDownTime;

        /// <summary>
        /// The offer expires BuildConfig.CountDownLength seconds after the server sent it. The
        /// server's clock is serverSyncDiff seconds behind the device's (App.ServerSyncDiff), so
        /// that difference is added to give the expiry on the device's clock.
        /// </summary>
        public PendingTripModel(Trip trip, double serverSyncDiff)
            : base(trip)
        {
            ExpiresAt = trip.LastSendTime.AddSeconds(BuildConfig.CountDownLength + serverSyncDiff);
            CountDownTime = Math.Max(0, (int)(ExpiresAt - DateTime.UtcNow).TotalSeconds);
        }

        /// <summary>
        /// When the offer runs out, in UTC on the device's clock.
        /// </summary>
        public DateTime ExpiresAt { get; }

        /// <summary>
        /// Whole seconds left, kept current by the trips page's timer.
        /// </summary>
        public int CountDownTime
        {
            get => countDownTime;
            set => SetPropertyAndNotifyChanged(ref countDownTime, value);
        }
    }
}
