/*
 * Singleton that keeps the last list of active trips and turns each change to it into per-trip
 * TripChanged events. GetActiveTrips polls the API and replaces the list. AcceptTrips, RefuseTrips
 * and RemoveTrips change the list locally after server calls. Each of these paths passes a new and
 * a previous snapshot to OnTripsChanged under tripChangedLock. FindTrip, CanStartTrip and
 * GetCurrentTrips read the shared list, so they need it loaded by a successful poll first;
 * ReportNoShow, Start and Stop only send requests and leave the list as it is.
 */
using SolneTor.Rest;
using MDTWeb.Enums;
using MDTWeb.Models;
using MDTWeb.Service;
using MDTWeb.Service.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MDTWeb.Handlers
{
    /// <summary>
    /// Handler for trips.
    /// </summary>
    public sealed class TripHandler : ITripHandler
    {
        public static TripHandler Instance { get; } = new TripHandler();

        public static readonly string Entity = "trip";
        /// <summary>
        /// Composes to "api/trip/pending" from Entity.
        /// </summary>
        public static readonly string PendingUri = $"api/{Entity}/pending";

        /// <summary>
        /// Active trips as last received from the API
        /// </summary>
        private ICollection<Trip> trips;

        /// <summary>
        /// Represents the TripChanged event.
        /// </summary>
        public event EventHandler<TripChangedEventArgs> TripChanged;

        /// <summary>
        /// It surrounds only the OnTripsChanged calls, so event rounds from a poll and from local
        /// updates do not interleave; the list itself is read and replaced outside it.
        /// </summary>
        private readonly object tripChangedLock = new object();

        #region Constructors

        /// <summary>
        /// Class constructor
        /// </summary>
        private TripHandler()
        {
        }

        #endregion Constructors

        #region Interface implementations

        public async Task<TripsChangedEventArgs> GetActiveTrips(IMDTWebClient client)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            var requestMsg = MDTWebRequestMessage.ActiveTrips(client.BaseAddress);

            var response = await client.GetAsync<List<Trip>>(requestMsg);
            // Taken before the list is replaced; when no list is loaded yet it is empty, so the
            // first successful poll reports every trip as Add.
            var oldTrips = trips != null ? new List<Trip>(trips) : new List<Trip>();

            // Success
            if (!response.HasError)
            {
                trips = response.Content;
            }

            // Failure
            else if (!string.IsNullOrEmpty(response.ErrorMessage))
            {
                // An error with a message returns early, leaving the list unchanged and raising no
                // events; an error with an empty message falls through and keeps comparing the
                // current list.
                return new TripsChangedEventArgs(response.ErrorMessage);
            }

            // Let op: nooit met foreach door lijst heen lopen en gelijk aanpassen!
            if (HasStatusChanges(trips, oldTrips))
            {
                lock (tripChangedLock)
                {
                    OnTripsChanged(trips, oldTrips);
                }
            }

            // A successful call returns both snapshots, even when no events were raised.
            return new TripsChangedEventArgs(trips, oldTrips);
        }

        public async Task<RestResponse<Empty>> AcceptTrips(IMDTWebClient client, int[] orderNumbers)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            // A null array returns null rather than a response and sends nothing.
            if (orderNumbers == null) return null;
            var requestMsg = MDTWebRequestMessage.AcceptTrips(client.BaseAddress, orderNumbers);

            var response = await client.PostAsync<Empty>(requestMsg);
            // Failure
            if (response.HasError)
            {
                // Only "error_unknown" keeps the local trips; any other message, null included
                // because a null string goes to default, drops these trips locally. On success the
                // trips are instead marked Accepted by the local AcceptTrips overload.
                switch (response.ErrorMessage)
                {
                    case "error_unknown":
                        break;

                    default:
                        RemoveTrips(orderNumbers);
                        break;
                }

                return response;
            }

            // Success
            AcceptTrips(orderNumbers);
            return response;
        }

        public async Task<RestResponse<Empty>> RefuseTrips(IMDTWebClient client, int[] orderNumbers)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            if (orderNumbers == null) return null;
            var requestMsg = MDTWebRequestMessage.RefuseTrips(client.BaseAddress, orderNumbers);

            var response = await client.PostAsync<Empty>(requestMsg);
            // Failure
            if (response.HasError)
            {
                // Unlike accepting, success and every error except "error_unknown" both end with
                // the trips removed locally.
                switch (response.ErrorMessage)
                {
                    case "error_unknown":
                        break;

                    default:
                        RemoveTrips(orderNumbers);
                        break;
                }

                return response;
            }

            // Success
            RemoveTrips(orderNumbers);
            return response;
        }

        public async Task<RestResponse<Empty>> ReportNoShow(IMDTWebClient client, int orderNumber, int reasonId)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            // Reason ids below 1 are clamped, so 0 or -3 are both sent as 1.
            if (reasonId < 1)
                reasonId = 1;
            var requestMsg = MDTWebRequestMessage.ReportNoShow(client.BaseAddress, new ReportNoShowModel { OrderNumber = orderNumber, ReasonId = reasonId });
            var response = await client.PostAsync<Empty>(requestMsg);
            return response;
        }

        public async Task<RestResponse<Empty>> Start(IMDTWebClient client, int orderNumber)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            var request = MDTWebRequestMessage.StartTrip(client.BaseAddress, orderNumber);
            var response = await client.PostAsync<Empty>(request);

            return response;
        }

        public async Task<RestResponse<Empty>> Stop(IMDTWebClient client, int orderNumber, int? paymentType)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));

            // A null paymentType is passed on unchanged to the request builder.
            var request = MDTWebRequestMessage.StopTrip(client.BaseAddress, orderNumber, paymentType);
            var response = await client.PostAsync<Empty>(request);

            return response;
        }

        #endregion Interface implementations

        #region Helper methods

        /// <summary>
        /// Removes matching trips from the local list and raises change events after each removal,
        /// compared with the list as it was before that one. Order numbers with no match are
        /// skipped.
        /// </summary>
        public void RemoveTrips(int[] orderNumbers)
        {
            if (orderNumbers == null)
                return;

            // The snapshot is taken again after each removal, so each round of events tells only
            // of that removal.
            var oldTrips = trips != null ? new List<Trip>(trips) : null;
            foreach (var orderNumber in orderNumbers)
            {
                // Only the first trip with a matching order number is removed, so a duplicate
                // number needs another pass.
                var trip = trips?.FirstOrDefault(t => t.OrderNumber == orderNumber);
                if (trip != null)
                {
                    trips.Remove(trip);
                    lock (tripChangedLock)
                    {
                        OnTripsChanged(trips, oldTrips);
                    }
                    oldTrips = new List<Trip>(trips);
                }
            }
        }

        /// <summary>
        /// Marks matching trips that are still Pending as Accepted; trips in any other status are
        /// left alone and raise no events.
        /// </summary>
        public void AcceptTrips(int[] orderNumbers)
        {
            if (orderNumbers == null)
                return;

            // Taken once, before the loop, and not refreshed after each change as RemoveTrips
            // does.
            var oldTrips = trips != null ? new List<Trip>(trips) : null;
            foreach (var orderNumber in orderNumbers)
            {
                var trip = trips?.FirstOrDefault(t => t.OrderNumber == orderNumber);
                if (trip != null && trip.Status == (int)TripStatus.Pending)
                {
                    trip.Status = (int)TripStatus.Accepted;
                    lock (tripChangedLock)
                    {
                        OnTripsChanged(trips, oldTrips);
                    }
                }
            }
        }

        public Trip FindTrip(int orderNumber)
        {
            // Needs a loaded list, because LINQ throws on a null source; it also throws when two
            // trips share the order number.
            return trips.SingleOrDefault(t => t.OrderNumber == orderNumber);
        }

        public bool CanStartTrip(int tripId)
        {
            // Looks up by Id, not OrderNumber. An unknown id yields true, and a found trip yields
            // true only when Accepted; for example, a Pending trip yields false.
            var trip = trips.FirstOrDefault(t => t.Id == tripId);
            if (trip != null && trip.TripStatus != TripStatus.Accepted)
                return false;
            return true;
        }

        public IEnumerable<Trip> GetCurrentTrips()
        {
            // Deferred query over the live collection: it is filtered again each time it is
            // enumerated, so it reflects later changes.
            return trips.Where(t => t.TripStatus == TripStatus.Started);
        }

        /// <summary>
        /// The parameters shadow the field. Returns true for a null or empty new list, a null old
        /// list, or a length difference. It also returns true when any same-position pair differs
        /// under TripStatusComparator. For example, old [A,B] against new [B,A] compares A with B.
        /// </summary>
        private bool HasStatusChanges(IEnumerable<Trip> trips, IEnumerable<Trip> oldTrips)
        {
            return trips == null || !trips.Any() || oldTrips == null ||
                   !trips.SequenceEqual(oldTrips, new TripStatusComparator());
        }

        #endregion Helper methods

        /// <summary>
        /// Called when trips have changed.
        /// </summary>
        /// <param name="trips">Updated trips.</param>
        /// <param name="oldTrips">Trips before update</param>
        public void OnTripsChanged(IEnumerable<Trip> trips, IEnumerable<Trip> oldTrips)
        {
            // With either list null nothing is raised; GetActiveTrips may pass a null list when no
            // poll has succeeded.
            if (trips == null || oldTrips == null)
                return;

            var newTrips = new List<Trip>(trips);
            var oldTripsList = new List<Trip>(oldTrips);

            // Removed or changed trip events
            foreach ( var trip in oldTripsList.Except(newTrips))
            {
                TripChanged?.Invoke(this, new TripChangedEventArgs(trip, TripChangedEventArgs.TripChangeEventType.Delete));
            }
            // Updated trips
            foreach (var trip in newTrips.Intersect(oldTripsList))
            {
                TripChanged?.Invoke(this, new TripChangedEventArgs(trip, TripChangedEventArgs.TripChangeEventType.Update));
            }
            // Added trips
            foreach (var trip in newTrips.Except(oldTripsList))
            {
                TripChanged?.Invoke(this, new TripChangedEventArgs(trip, TripChangedEventArgs.TripChangeEventType.Add));
            }
        }
    }
}
