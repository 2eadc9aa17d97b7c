/*
 * Tests the trips list, accepting and refusing offers, the countdown, trip detail and no-show
 * reports by signing in on a fresh folder and parsing the printed screen into groups, countdowns
 * and break times. Until polls by letting the host go idle between checks, and Output redirects
 * both the host's output and the console so text printed outside the command, such as the dialer,
 * is captured. Some tests call TripHandler directly with App.MDTClient to read the backend's
 * trips, or with FakeMDTWebClient to inspect the request body sent for a no-show.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using EllaRen.Models;
using EllaRen.Tests.Library;
using EllaRen.Tests.Server;
using EllaRen.Tests.Storage;
using EllaRen.ViewModels;
using EllaRen.Views;
using MDTWeb.Enums;
using MDTWeb.Handlers;
using MDTWeb.Models;
using Newtonsoft.Json.Linq;
using SolneTor.Rest;
using Xunit;

namespace EllaRen.Tests.Jobs
{
    /// <summary>Jobs 6-7: the trips list, accept and refuse all, the countdown, trip detail.</summary>
    [Collection(DataFolder.Name)]
    public class TripJobsTests
    {
        const string ErrorToast = "toast: Something went wrong. Please try again.";

        static string Show() => AppSession.Run("show");

        /// <summary>
        /// Single throws unless exactly one TripsView is visible, so it is read only after SignedIn
        /// has waited for that page.
        /// </summary>
        static TripsViewModel Trips => AppSession.Host.MainThread.Invoke(() =>
            (TripsViewModel)AppSession.Host.VisibleContentPages.OfType<TripsView>().Single().BindingContext);

        /// <summary>
        /// Drives the host until done holds or the deadline passes; the final Assert checks again,
        /// so a timeout fails the test.
        /// </summary>
        static void Until(Func<bool> done, int seconds = 10)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!done() && DateTime.UtcNow < deadline) AppSession.Host.WaitForIdle();
            Assert.True(done());
        }

        /// <summary>Signed in on a fresh folder against the backend as the data file has it, trips loaded.</summary>
        static string SignedIn(string dataFile = null, string user = "ella", string password = "Welkom01!")
        {
            AppSession.ResetServer(dataFile);
            AppSession.Start();
            AppSession.SignIn(user, password);
            // Waits for the trips page to be visible and its first refresh to end, so the returned
            // screen already lists the trips.
            Until(() => AppSession.Host.MainThread.Invoke(() => AppSession.Host.VisibleContentPages.OfType<TripsView>().Any()) && !Trips.IsRefreshing);
            return Show();
        }

        /// <summary>The trips list's groups as shown, each with its rows.</summary>
        static string[][] Groups(string shown)
        {
            var groups = new List<List<string>>();
            // Takes the rows indented by four spaces after the "list tripsListView" header; each
            // "--" starts a new group, so "--", A, B, "--", C gives [[A, B], [C]].
            foreach (var line in shown.Split('\n').SkipWhile(l => !l.Contains("list tripsListView")).Skip(1).TakeWhile(l => l.StartsWith("    ")))
                if (line.Trim() == "--") groups.Add(new List<string>()); else groups.Last().Add(line.Trim());
            return groups.Select(g => g.ToArray()).ToArray();
        }

        /// <summary>The command's output, then what the phone printed (the dialer on the console) until the app settled.</summary>
        static string Output(Func<string> action)
        {
            // Both writers are swapped and put back in finally; the result is the command's own
            // output followed by everything captured until idle.
            var (previous, console, output) = (AppSession.Host.Out, Console.Out, new StringWriter());
            AppSession.Host.Out = output;
            Console.SetOut(output);
            try { var shown = action(); AppSession.Host.WaitForIdle(); return shown + output; }
            finally { AppSession.Host.Out = previous; Console.SetOut(console); }
        }

        /// <summary>
        /// Reads n from a row segment like "| 107 | left".
        /// </summary>
        static int Countdown(string row) => int.Parse(Regex.Match(row, @"\| (\d+) \| left").Groups[1].Value);

        static TimeSpan BreakTime(string shown) => TimeSpan.Parse(Regex.Match(shown, @"label (\d+:\d\d:\d\d)").Groups[1].Value);

        /// <summary>
        /// Asks the backend directly, bypassing the screen.
        /// </summary>
        static async Task<Trip[]> BackendTrips() => (await TripHandler.Instance.GetActiveTrips(App.MDTClient)).NewTrips.ToArray();

        [Fact]
        public void TripsArePendingFirstWithTheirCountdownThenByPickUpTimeWithTheBreak()
        {
            var shown = SignedIn();
            var groups = Groups(shown);
            // Two pending offers first, then one accepted trip in each of two pick-up groups.
            Assert.Equal(new[] { 2, 1, 1 }, groups.Select(g => g.Length));
            var travelers = new[] { "J. Bakker", "M. Smit", "P. de Boer", "A. Visser" };
            Assert.Equal(travelers, groups.SelectMany(g => g).Select(r => travelers.Single(r.Contains)));
            // A fresh offer shows between 100 and 120 seconds left.
            Assert.InRange(Countdown(groups[0][0]), 100, 120);
            Assert.DoesNotContain("left", groups[1][0]);
            Assert.Contains("label 2 new trips", shown);
            Assert.InRange(BreakTime(shown), TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(11));

            // Just over two seconds, so the countdown has dropped by at least one and the break
            // time has grown.
            Thread.Sleep(2100);
            var later = Show();
            Assert.InRange(Countdown(Groups(later)[0][0]), 0, Countdown(groups[0][0]) - 1);
            Assert.True(BreakTime(later) > BreakTime(shown));
        }

        [Fact]
        public void AcceptAllAcceptsEveryPendingTripAndStaysBusyForASecond()
        {
            SignedIn();
            var vm = Trips;
            var busy = new Stopwatch();
            // The stopwatch runs only while BusyAcceptingTrips is true, measuring how long the
            // busy state lasted.
            vm.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(TripsViewModel.BusyAcceptingTrips)) { if (vm.BusyAcceptingTrips) busy.Start(); else busy.Stop(); }
            };

            Assert.Contains("toast: 2 trips accepted", AppSession.Run("tap AcceptTripsButton"));
            Until(() => !vm.BusyAcceptingTrips && busy.ElapsedTicks > 0);
            // 990 ms leaves a small margin below one second for timer resolution.
            Assert.True(busy.ElapsedMilliseconds >= 990, busy.ElapsedMilliseconds.ToString());
            var shown = Show();
            Assert.DoesNotContain("left", shown);
            Assert.DoesNotContain("new trip", shown);
            // The accepted trip moves out of the pending group into a pick-up group.
            Assert.Contains("J. Bakker", Groups(shown)[1][0]);

            // A restart on the same folder reloads from the backend, which now has the trip
            // accepted.
            AppSession.Start(newFolder: false);
            Until(() => Show().Contains("J. Bakker"));
            Assert.DoesNotContain("left", Show());
        }

        [Fact]
        public void RefuseAllRefusesTheOnlyTripWithTheSingularToastAndShowsNoTrips()
        {
            // The newline proves the singular "trip", not "trips".
            Assert.Contains("label 1 new trip\n", SignedIn(user: "bram", password: "Welkom02!"));

            Assert.Contains("toast: Trip refused", AppSession.Run("tap RefuseTripsButton"));
            Assert.Contains("No trips at the moment.", Show());

            AppSession.Start(newFolder: false);
            Until(() => Show().Contains("No trips at the moment."));
            Assert.DoesNotContain("E. Bos", Show());
        }

        [Fact]
        public void AcceptingOffersTheBackendNoLongerHoldsShowsTheErrorToastAndDropsThem()
        {
            // Offers expire on the backend one second after being sent; sleeping 1.1 s makes both
            // unknown before accepting.
            SignedIn(ServerFixture.DataWith(d => d.Root["PendingSeconds"] = 1));
            Thread.Sleep(1100);

            Assert.Contains(ErrorToast, AppSession.Run("tap AcceptTripsButton"));
            var shown = Show();
            Assert.DoesNotContain("J. Bakker", shown);
            Assert.DoesNotContain("M. Smit", shown);
            Assert.Empty(Trips.TripList.GetAllOfType<PendingTripModel>());
        }

        [Fact]
        public async Task AnOfferWhoseCountdownRunsOutIsRefusedByItselfAndSilentlyWhenThatFails()
        {
            // Sent 114 s before the server starts: six seconds are left.
            var shown = SignedIn(ServerFixture.DataWith(d => d["Trips"][1]["LastSendTime"] = "2024-05-06T11:58:06Z"));
            // The second pending row has only a few seconds left.
            Assert.InRange(Countdown(Groups(shown)[0][1]), 1, 6);
            var output = Output(() =>
            {
                var shown = "";
                // Keeps every polled screen, so a toast printed during any poll is not lost.
                Until(() => { var now = Show(); shown += now; return !now.Contains("M. Smit"); });
                return shown;
            });
            Assert.Contains("toast: Trip refused", output);
            // The offer that ran out is refused on the backend; only 70001 is still pending.
            Assert.Equal(new[] { 70001 }, (await BackendTrips()).Where(t => t.TripStatus == TripStatus.Pending).Select(t => t.OrderNumber));

            // Sent again on a later tick, when the backend no longer knows the trip.
            var again = new PendingTripModel(new Trip { Id = 7002, OrderNumber = 70002, LastSendTime = DateTime.UtcNow }, 0);
            // The trip is fed straight to the view model; refusing it fails on the backend but
            // shows no error toast.
            output += Output(() => { Trips.HandleTripsAsync(false, new() { again }, true).GetAwaiter().GetResult(); return ""; });
            Assert.DoesNotContain(ErrorToast, output);
        }

        [Fact]
        public async Task DeviceNotFoundLogsOffWithTheSessionExpiredToast()
        {
            SignedIn();
            // Unregistering the device makes the next trips request report device not found.
            Assert.False((await App.MDTClient.UnregisterDevice(AppSession.DeviceToken)).HasError);

            Assert.Contains("toast: Your session has expired. Please log on again.", Output(() => AppSession.Run("select DrawerMenuItemsListView 0")));
            Until(() => Show().Contains("(LoginView)"));
        }

        [Fact]
        public async Task TripDetailShowsTheTripNavigatesCallsAndReportsANoShow()
        {
            SignedIn();
            // Row 3 is the fourth trip in list order, A. Visser.
            AppSession.Run("select tripsListView 3");
            var shown = Show();
            foreach (var text in new[] { "LabelTravelerName: A. Visser", "LabelPickUp: Oudegracht 50, Utrecht", "LabelDropOff: Croeselaan 15, Utrecht",
                "PhoneNumberLabel: 0302345678", "PhoneNumberDescription: (Receptie)", "LabelComment: Bellen bij aankomst" })
                Assert.Contains(text, shown);

            AppSession.Run("tap NavigateToButton");
            // The address answer picks the destination, then the map app is chosen.
            Assert.Contains("[Apple Maps] [Google Maps] [Waze]", AppSession.Run("answer Croeselaan 15, Utrecht"));
            Assert.Contains("open https://waze.com/ul?ll=52.0842%2C5.1077&navigate=yes", AppSession.Run("answer Waze"));
            AppSession.Run("tap NavigateToButton");
            Assert.Contains("open https://waze.com/ul?ll=52.0907%2C5.1214&navigate=yes", AppSession.Run("answer Oudegracht 50, Utrecht"));

            Assert.Contains("dial 0302345678", Output(() => AppSession.Run("tap CallCustomerButton")));

            AppSession.Run("tap NoShowButton");
            // Cancelling sends nothing: the trip stays accepted on the backend.
            Assert.DoesNotContain("toast", Output(() => AppSession.Run("answer Cancel")));
            Assert.Equal(TripStatus.Accepted, (await BackendTrips()).Single(t => t.OrderNumber == 70003).TripStatus);
            AppSession.Run("tap NoShowButton");
            Assert.Contains("toast: No-show reported: Other reason", AppSession.Run("answer Other reason"));
            // After a reported no-show the backend drops the trip.
            Assert.DoesNotContain(await BackendTrips(), t => t.OrderNumber == 70003);
        }

        [Fact]
        public async Task TripDetailFollowsTheBackendAndPicksOneOfSeveralNumbers()
        {
            SignedIn();
            AppSession.Run("select tripsListView 3");
            // Starting the trip changes its phone numbers on the backend; the detail page takes
            // them over after the refresh.
            Assert.False((await TripHandler.Instance.Start(App.MDTClient, 70003)).HasError);
            await Task.Run(() => TripHandler.Instance.GetActiveTrips(App.MDTClient));
            AppSession.Host.WaitForIdle();
            var shown = Show();
            Assert.Contains("PhoneNumberDescription: (Balie)", shown);
            Assert.Contains("PhoneNumberDescription: (Avond)", shown);
            Assert.DoesNotContain("Receptie", shown);

            // With two numbers the app asks which one to dial, and Cancel dials none.
            Assert.Contains("[0303456789 (Balie)] [0304567890 (Avond)] [Cancel]", Output(() => AppSession.Run("tap CallCustomerButton")));
            Assert.DoesNotContain("dial", Output(() => AppSession.Run("answer Cancel")));
            AppSession.Run("tap CallCustomerButton");
            Assert.Contains("dial 0304567890", Output(() => AppSession.Run("answer 0304567890 (Avond)")));
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(3, 3)]
        public async Task NoShowReasonsBelowOneAreSentAsOne(int reason, int sent)
        {
            // The fake answers 200 with an empty body and keeps the last request, whose JSON is
            // read case-insensitively.
            var client = new FakeMDTWebClient(new RestResponse<Empty>(new Empty(), 200));
            await TripHandler.Instance.ReportNoShow(client, 70003, reason);
            var body = JObject.Parse(await client.LastRequest.Content.ReadAsStringAsync());
            Assert.Equal(sent, (int)body.GetValue(nameof(ReportNoShowModel.ReasonId), StringComparison.OrdinalIgnoreCase));
        }
    }
}
