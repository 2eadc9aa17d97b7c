/*
 * Checks that a pending trip's offer expires BuildConfig.CountDownLength seconds after the trip's
 * LastSendTime. That expiry is shifted by the server clock offset passed as the second constructor
 * argument, and the remaining countdown stops at zero.
 */
using System;
using EllaRen.Models;
using MDTWeb.Models;
using Xunit;

namespace EllaRen.Tests.AppTests
{
    public class PendingTripModelTests
    {
        [Fact]
        public void CountsDownFromLastSendTimeCorrectedByServerClockDifference()
        {
            var sent = DateTime.UtcNow.AddSeconds(-20);

            var inStep = new PendingTripModel(new Trip { Id = 1, LastSendTime = sent }, 0);
            Assert.Equal(sent.AddSeconds(BuildConfig.CountDownLength), inStep.ExpiresAt);
            // The offer was sent 20 seconds ago, so the remaining time is the full length minus
            // 20. It is minus 21 if a second boundary passes before the read.
            Assert.InRange(inStep.CountDownTime, BuildConfig.CountDownLength - 21, BuildConfig.CountDownLength - 20);

            // The server's clock runs 30 seconds behind the device's: the offer lasts 30 seconds
            // longer on the device's clock.
            var behind = new PendingTripModel(new Trip { Id = 2, LastSendTime = sent }, 30);
            Assert.Equal(sent.AddSeconds(BuildConfig.CountDownLength + 30), behind.ExpiresAt);

            // An hour-old offer is long past expiry, and the countdown reads zero rather than a
            // negative number.
            var expired = new PendingTripModel(new Trip { Id = 3, LastSendTime = DateTime.UtcNow.AddHours(-1) }, 0);
            Assert.Equal(0, expired.CountDownTime);
        }
    }
}
