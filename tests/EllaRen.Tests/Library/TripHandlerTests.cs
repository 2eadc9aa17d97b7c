/*
 * Drives the TripHandler singleton through FakeMDTWebClient and records every TripChanged event as
 * a (kind, order number) pair, so each test checks both the handler's trip list and the events it
 * raised. Seed loads a list through GetActiveTrips and then clears the events that load produced,
 * so assertions see only the action under test. The handler keeps its list between tests, so each
 * test seeds first, and the collection attribute keeps every test sharing the instance from
 * running in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MDTWeb.Enums;
using MDTWeb.Handlers;
using MDTWeb.Models;
using SolneTor.Rest;
using Xunit;
using Change = MDTWeb.Handlers.TripChangedEventArgs.TripChangeEventType;

namespace EllaRen.Tests.Library
{
    /// <summary>TripHandler is a singleton: every test that touches TripHandler.Instance belongs in this collection.</summary>
    [Collection(nameof(TripHandler))]
    public class TripHandlerTests : IDisposable
    {
        /// <summary>
        /// One shared instance: whatever one test leaves behind is visible to the next, hence Seed
        /// at the start of each.
        /// </summary>
        readonly TripHandler handler = TripHandler.Instance;
        readonly List<(Change, int)> events = new List<(Change, int)>();

        /// <summary>
        /// xUnit builds a new class instance per test, so each one subscribes in the constructor
        /// and must unsubscribe in Dispose; otherwise the singleton keeps calling handlers that add
        /// to lists of finished tests.
        /// </summary>
        public TripHandlerTests() => handler.TripChanged += Record;
        public void Dispose() => handler.TripChanged -= Record;
        void Record(object sender, TripChangedEventArgs e) => events.Add((e.ChangeEventType, e.Trip.OrderNumber));

        /// <summary>
        /// Id is the order number times ten, so tests that take an Id, such as CanStartTrip, pass
        /// order * 10; order 3 gets Id 30.
        /// </summary>
        static List<Trip> Trips(params (int order, TripStatus status)[] trips) =>
            trips.Select(t => new Trip { Id = t.order * 10, OrderNumber = t.order, Status = (int)t.status }).ToList();

        /// <summary>Loads the handler's list and forgets the events that raised.</summary>
        async Task Seed(params (int, TripStatus)[] trips)
        {
            await handler.GetActiveTrips(new FakeMDTWebClient(new RestResponse<List<Trip>>(Trips(trips), 200)));
            events.Clear();
        }

        [Fact]
        public async Task Refused_trips_are_removed_with_events_for_each_removal()
        {
            await Seed((1, TripStatus.Pending), (2, TripStatus.Pending), (3, TripStatus.Accepted));
            var client = new FakeMDTWebClient(new RestResponse<Empty>(new Empty(), 200));

            Assert.False((await handler.RefuseTrips(client, new[] { 1, 99, 2 })).HasError);

            Assert.EndsWith("trip/reject", client.LastRequest.RequestUri.AbsolutePath);
            // The body is the JSON array of the numbers passed, in order, including 99, which
            // matches no trip.
            Assert.Equal("[1,99,2]", await client.LastRequest.Content.ReadAsStringAsync());
            Assert.Null(handler.FindTrip(1));
            Assert.Null(handler.FindTrip(2));
            Assert.NotNull(handler.FindTrip(3));
            // Each removal raises Delete for the removed trip, then Update for every trip left:
            // removing 1 leaves 2 and 3, removing 2 leaves 3, and 99 raises nothing.
            Assert.Equal(new[]
            {
                (Change.Delete, 1), (Change.Update, 2), (Change.Update, 3),
                (Change.Delete, 2), (Change.Update, 3),
            }, events);
        }

        [Theory]
        [InlineData(true, "error_unknown", false)]
        [InlineData(true, "trip_not_found", true)]
        [InlineData(false, "error_unknown", false)]
        [InlineData(false, "trip_unexpected_state", true)]
        public async Task Failed_accept_or_refuse_keeps_trips_only_on_error_unknown(bool accept, string error, bool removed)
        {
            await Seed((1, TripStatus.Pending), (2, TripStatus.Pending));
            // Status 409 with no content and the row's error text.
            var client = new FakeMDTWebClient(new RestResponse<Empty>(409, null, error));

            var response = accept ? await handler.AcceptTrips(client, new[] { 1 }) : await handler.RefuseTrips(client, new[] { 1 });

            Assert.Equal(error, response.ErrorMessage);
            // Only error_unknown keeps trip 1; the other error codes in the rows remove it from
            // the list, with a Delete event.
            Assert.Equal(removed, handler.FindTrip(1) == null);
            // Trip 2 was not in the request and stays Pending either way.
            Assert.Equal(TripStatus.Pending, handler.FindTrip(2).TripStatus);
            Assert.Equal(removed ? new[] { (Change.Delete, 1), (Change.Update, 2) } : new (Change, int)[0], events);
        }

        [Fact]
        public async Task Accepting_changes_only_pending_trips()
        {
            await Seed((1, TripStatus.Pending), (2, TripStatus.Started));
            // 204 counts as success, so an empty body is accepted.
            var client = new FakeMDTWebClient(new RestResponse<Empty>(new Empty(), 204));

            await handler.AcceptTrips(client, new[] { 1, 2 });

            Assert.EndsWith("trip/accept", client.LastRequest.RequestUri.AbsolutePath);
            Assert.Equal(TripStatus.Accepted, handler.FindTrip(1).TripStatus);
            Assert.Equal(TripStatus.Started, handler.FindTrip(2).TripStatus);
            // Both trips raise Update, although only the Pending one changed status.
            Assert.Equal(new[] { (Change.Update, 1), (Change.Update, 2) }, events);
        }

        [Theory]
        [InlineData(1, false)]
        [InlineData(2, true)]
        [InlineData(99, true)]
        public async Task Only_accepted_or_unknown_trips_can_start(int order, bool canStart)
        {
            await Seed((1, TripStatus.Pending), (2, TripStatus.Accepted));
            // CanStartTrip takes an Id, hence order * 10: a Pending trip gives false, an Accepted
            // one true, and Id 990, with no trip, also true.
            Assert.Equal(canStart, handler.CanStartTrip(order * 10));
        }

        [Fact]
        public async Task Current_trips_are_the_started_ones()
        {
            await Seed((1, TripStatus.Accepted), (2, TripStatus.Started));
            // Of an Accepted and a Started trip, only the Started one is current.
            Assert.Equal(new[] { 2 }, handler.GetCurrentTrips().Select(t => t.OrderNumber));
        }

        [Fact]
        public async Task Fetch_replaces_the_list_and_reports_removed_and_kept_trips()
        {
            await Seed((1, TripStatus.Pending), (2, TripStatus.Pending));

            // The new list drops 1, changes 2 to Accepted and adds 3.
            var result = await handler.GetActiveTrips(new FakeMDTWebClient(
                new RestResponse<List<Trip>>(Trips((2, TripStatus.Accepted), (3, TripStatus.Pending)), 200)));

            // OldTrips holds the list as it was before the fetch; PendingTrips holds only 3 here.
            Assert.Equal(new[] { 1, 2 }, result.OldTrips.Select(t => t.OrderNumber));
            Assert.Equal(new[] { 3 }, result.PendingTrips.Select(t => t.OrderNumber));
            Assert.Equal(TripStatus.Accepted, handler.FindTrip(2).TripStatus);
            // Removals and updates come first and the added trip's event last.
            Assert.Equal(new[] { (Change.Delete, 1), (Change.Update, 2) }, events.Take(2));
            Assert.Equal(3, events.Skip(2).Single().Item2); // added (kind not named: 001 calls it Create)
        }

        [Theory]
        [InlineData("device_not_found")]
        [InlineData("")]
        public async Task Failed_fetch_keeps_the_previous_trips(string error)
        {
            await Seed((1, TripStatus.Pending));

            // 401 with no content: a non-empty error text sets HasError, while an empty one does
            // not, and NewTrips then holds the previous list.
            var result = await handler.GetActiveTrips(new FakeMDTWebClient(new RestResponse<List<Trip>>(401, null, error)));

            Assert.Equal(error != "", result.HasError);
            Assert.Equal(error != "" ? null : new[] { 1 }, result.NewTrips?.Select(t => t.OrderNumber));
            // In both rows the previous list stays and no event is raised.
            Assert.NotNull(handler.FindTrip(1));
            Assert.Empty(events);
        }
    }
}
