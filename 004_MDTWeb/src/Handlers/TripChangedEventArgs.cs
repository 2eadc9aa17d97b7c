/*
 * Carries one trip and whether it was added, updated or deleted; TripHandler.OnTripsChanged raises
 * one such event for each affected trip.
 */
using System;
using MDTWeb.Models;

namespace MDTWeb.Handlers
{
    /// <summary>
    ///     Provides data for the TripChanged event.
    /// </summary>
    public class TripChangedEventArgs : EventArgs
    {
        public enum TripChangeEventType { Add, Update, Delete }

        public TripChangedEventArgs(Trip trip, TripChangeEventType changeEventType)
        {
            Trip = trip;
            ChangeEventType = changeEventType;
        }

        public Trip Trip { get; }
        public TripChangeEventType ChangeEventType { get; }
    }
}
