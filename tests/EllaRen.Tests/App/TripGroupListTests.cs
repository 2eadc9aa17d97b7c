/*
 * Tests for TripGroupList, which holds trips in groups. Trips sharing a CombinationNumber form one
 * group and others stand alone. Groups holding a pending trip come first, then the rest follow by
 * earliest pick-up time. The Trip helper builds a PendingTripModel for status 0 and a plain
 * TripModel otherwise, and Ids flattens the list into group-by-group trip ids for comparison.
 */
using System;
using System.Linq;
using EllaRen.Models;
using MDTWeb.Models;
using Xunit;

namespace EllaRen.Tests.AppTests
{
    public class TripGroupListTests
    {
        /// <summary>
        /// A fixed UTC day makes pick-up order depend only on the hour argument.
        /// </summary>
        static readonly DateTime Day = new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc);

        static TripModel Trip(int id, int status, int hour, int? combination = null)
        {
            var trip = new Trip { Id = id, OrderNumber = 100 + id, Status = status, PickUpTime = Day.AddHours(hour), CombinationNumber = combination, LastSendTime = DateTime.UtcNow };
            return status == 0 ? new PendingTripModel(trip, 0) : new TripModel(trip);
        }

        static int[][] Ids(TripGroupList list) => list.Select(g => g.Select(t => t.TripId).ToArray()).ToArray();

        [Fact]
        public void GroupsByCombinationAndOrdersPendingFirstThenByPickUpTime()
        {
            var list = new TripGroupList();
            list.Add(Trip(1, 1, 10));
            list.Add(Trip(3, 1, 9, combination: 5));
            list.Add(Trip(2, 0, 11));
            list.Add(Trip(4, 1, 8, combination: 5));
            list.Add(Trip(5, 1, 12, combination: 6));

            // Trip 2 is pending, so its group leads. Combination 5 holds trips 4 at 08:00 and 3 at
            // 09:00, ordered by time inside the group, and the group ranks by 08:00. Trip 1 at
            // 10:00 and combination 6 at 12:00 follow.
            Assert.Equal(new[] { new[] { 2 }, new[] { 4, 3 }, new[] { 1 }, new[] { 5 } }, Ids(list));
            Assert.Equal(new[] { 2 }, list.GetAllOfType<PendingTripModel>().Select(t => t.TripId));
            var combined = list[1];
            Assert.All(combined, t => Assert.True(t.IsInTripGroup));
            // Only the last trip of a multi-trip group has a bottom margin, and a lone trip is not
            // marked as grouped.
            Assert.Equal(new[] { false, true }, combined.Select(t => t.HasBottomMargin));
            Assert.False(list[0][0].IsInTripGroup);
        }

        [Fact]
        public void UpdateAndRemoveKeepGroupsAndOrder()
        {
            var list = new TripGroupList();
            list.Add(Trip(1, 1, 8));
            list.Add(Trip(2, 0, 11, combination: 7));
            list.Add(Trip(3, 1, 9, combination: 7));

            // The pending trip is accepted: its group now ranks by its 09:00 trip.
            list.Update(Trip(2, 1, 11, combination: 7));
            // After Update, SortAll reorders the list. The combined group now follows trip 1 at
            // 08:00.
            list.SortAll();
            Assert.Equal(new[] { new[] { 1 }, new[] { 3, 2 } }, Ids(list));
            Assert.Empty(list.GetAllOfType<PendingTripModel>());
            // Contains finds the trip even though the probe carries no combination number.
            Assert.True(list.Contains(Trip(2, 1, 11)));

            // Removing trip 3 leaves trip 2 alone in its group, so it is no longer shown as
            // grouped.
            list.Remove(Trip(3, 1, 9, combination: 7));
            list.Remove(Trip(1, 1, 8));
            Assert.Equal(new[] { new[] { 2 } }, Ids(list));
            Assert.False(list[0][0].IsInTripGroup);
        }
    }
}
