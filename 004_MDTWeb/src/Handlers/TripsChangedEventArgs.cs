/*
 * Result of a trip poll from TripHandler.GetActiveTrips: either the new and previous trip lists or
 * an error message, never both, as each constructor sets only its own side. HasError depends only
 * on the message, and PendingTrips filters the new list lazily, giving null when that list is
 * null.
 */
using MDTWeb.Enums;
using MDTWeb.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MDTWeb.Handlers
{
    /// <summary>
    /// Provides data for the TripsChanged event.
    /// </summary>
    public class TripsChangedEventArgs : EventArgs
    {
        public TripsChangedEventArgs(IEnumerable<Trip> trips, IEnumerable<Trip> oldTrips)
        {
            NewTrips = trips;
            OldTrips = oldTrips;
        }

        public TripsChangedEventArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public IEnumerable<Trip> NewTrips { get; }
        public IEnumerable<Trip> OldTrips { get; }
        public string ErrorMessage { get; }
        public bool HasError => !string.IsNullOrEmpty(ErrorMessage);
        public IEnumerable<Trip> PendingTrips => NewTrips?.Where(t => t.TripStatus == TripStatus.Pending);
    }
}
