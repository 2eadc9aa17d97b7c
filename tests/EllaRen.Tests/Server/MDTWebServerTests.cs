/*
 * Runs MDTWebClient and the MDTWeb handlers end to end against a server that ServerFixture starts
 * once for the whole class. Each test first calls server.SignIn for a client; with register: false
 * the client has no registered device, which the last test relies on. Because the server keeps its
 * state across tests, a test that changes something others depend on, such as a password, puts it
 * back. The TripHandler collection keeps these tests from running alongside the other tests of
 * that singleton.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MDTWeb.Enums;
using MDTWeb.Handlers;
using MDTWeb.Models;
using MDTWeb.Models.Chat;
using MDTWeb.Service;
using Xunit;

namespace EllaRen.Tests.Server
{
    /// <summary>
    /// MDTWebClient and the MDTWeb handlers against the backend stand-in. Ella has a vehicle,
    /// shift, trips, chat and payment; Bram has none of those but one pending trip.
    /// </summary>
    [Collection(nameof(TripHandler))]
    public class MDTWebServerTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Shared by IClassFixture, so state one test changes on the server is visible to later
        /// tests.
        /// </summary>
        readonly ServerFixture server;
        public MDTWebServerTests(ServerFixture server) => this.server = server;

        [Fact]
        public async Task AnUnknownTokenIsRefreshedAndTheCallRetriedOnce()
        {
            // Only the refresh token from this real sign-in is reused.
            var signedIn = await server.SignIn("ella", "Welkom01!", register: false);
            // An access token the server does not know must make the client refresh with the
            // refresh token, raise TokenChanged and retry the call.
            var client = server.Client(accessToken: "unknown", refreshToken: signedIn.TokenInfo.RefreshToken);
            var tokenChanges = 0;
            client.TokenChanged += (_, _) => tokenChanges++;

            var account = await UserAccountHandler.Instance.GetUserAccountAsync(client);

            Assert.Equal("Ella de Vries", account?.FullName);
            // Exactly one change shows the refresh ran once and the retry did not loop.
            Assert.Equal(1, tokenChanges);
            Assert.NotEqual("unknown", client.TokenInfo.AccessToken);
        }

        [Fact]
        public async Task AWrongPasswordOrRefreshTokenIsAnInvalidGrant()
        {
            // No access token and a refresh token the server does not know.
            var client = server.Client(refreshToken: "unknown");
            var login = await client.NewAccessTokenRequest(client.TokenAddress, "ella", "wrong");
            Assert.Equal(400, login.StatusCode);
            Assert.Contains(ApiErrorCodes.InvalidGrant, login.ErrorMessage);

            // With no way to refresh, the handler returns null and the client drops its token
            // info.
            Assert.Null(await UserAccountHandler.Instance.GetUserAccountAsync(client));
            Assert.Null(client.TokenInfo);
        }

        [Fact]
        public async Task ServerDateComesFromTheDateHeaderAndErrorsCarryTheirCode()
        {
            var client = await server.SignIn("ella", "Welkom01!");
            // 12345 matches no trip; 70005 is a trip that answers TripStateUnexpected when
            // started.
            var missing = await TripHandler.Instance.Start(client, 12345);
            var stopped = await TripHandler.Instance.Start(client, 70005);

            Assert.Equal((404, ApiErrorCodes.TripNotFound), (missing.StatusCode, missing.ErrorMessage));
            Assert.Equal(ApiErrorCodes.TripStateUnexpected, stopped.ErrorMessage);
            // ServerDate must lie between five seconds before and one second after the local
            // clock.
            Assert.InRange(client.ServerDate, DateTime.UtcNow.AddSeconds(-5), DateTime.UtcNow.AddSeconds(1));
        }

        [Fact]
        public async Task TripsAreAcceptedRefusedStartedStoppedAndReportedNoShow()
        {
            var client = await server.SignIn("ella", "Welkom01!");
            var trips = TripHandler.Instance;
            var active = (await trips.GetActiveTrips(client)).NewTrips.ToList();
            Assert.Equal(new[] { 70001, 70002, 70003, 70004 }, active.Select(t => t.OrderNumber));
            Assert.Equal(900, active[1].CombinationNumber);
            // Pending trips must have been sent within the last two minutes.
            Assert.All(active.Where(t => t.TripStatus == TripStatus.Pending), t => Assert.InRange(DateTime.UtcNow - t.LastSendTime, TimeSpan.Zero, TimeSpan.FromSeconds(120)));

            Assert.False((await trips.AcceptTrips(client, new[] { 70001 })).HasError);
            Assert.False((await trips.RefuseTrips(client, new[] { 70002 })).HasError);
            // 70003 is not Pending, so accepting it fails with TripStateUnexpected, yet starting
            // it succeeds.
            Assert.Equal(ApiErrorCodes.TripStateUnexpected, (await trips.AcceptTrips(client, new[] { 70003 })).ErrorMessage);
            Assert.False((await trips.Start(client, 70003)).HasError);
            Assert.False((await trips.Stop(client, 70004, (int)PaymentType.PIN)).HasError);
            Assert.False((await trips.ReportNoShow(client, 70001, 2)).HasError);

            active = (await trips.GetActiveTrips(client)).NewTrips.ToList();
            // Afterwards only the started trip is active; the refused, stopped and no-show trips
            // are gone.
            Assert.Equal(new[] { (70003, TripStatus.Started) }, active.Select(t => (t.OrderNumber, t.TripStatus)));
        }

        [Fact]
        public async Task ChatMessagesAreSentReadAnsweredAndChecklistsSubmitted()
        {
            var client = await server.SignIn("ella", "Welkom01!");
            var chat = ChatMessageHandler.Instance;
            // With null the call returns messages of all four types.
            var all = (await chat.GetChatMessages(client, null)).Content.ToList();
            Assert.Equal(new[] { 1, 2, 3, 4 }, all.Select(m => m.MessageType).Distinct().OrderBy(t => t));
            Assert.Equal(new[] { 1, 2, 3, 4 }, all.Single(m => m.Id == 5).DriverCheckListItems.Select(i => i.Type));
            // Taken before the changes below, so the later query covers them.
            var since = DateTime.UtcNow.AddSeconds(-1);

            Assert.False((await chat.SendChatMessage(client, "Onderweg")).HasError);
            // Message 4 is marked read and answered; checklist 5 gets an option for item 11 and
            // free text for item 13.
            Assert.False((await chat.ConfirmRead(client, new[] { 4 })).HasError);
            Assert.False((await chat.RespondToDriverMessage(client, 4)).HasError);
            Assert.False((await chat.RespondToCheckListMessage(client, 5, new[]
            {
                new DriverCheckListAnswerValue { DriverCheckListItemId = 11, DriverCheckListAnswerOptionId = 111 },
                new DriverCheckListAnswerValue { DriverCheckListItemId = 13, AnswerValue = "123456" },
            })).HasError);

            var changed = (await chat.GetChatMessages(client, since)).Content.ToList();
            // The changed list has 4 and 5 first and the sent message last, with an Id above every
            // earlier one.
            Assert.Equal(new[] { 4, 5 }, changed.Take(2).Select(m => m.Id));
            Assert.True(changed[2].Id > all.Max(m => m.Id));
            Assert.NotNull(changed[0].ReadTime);
            Assert.Single(changed[0].DriverResponses);
            Assert.True(changed[1].Submitted);
            Assert.Equal("123456", changed[1].DriverCheckListItems.Single(i => i.Id == 13).AnswerValues.Single().AnswerValue);
            Assert.Equal(("Onderweg", ChatMessageType.SentChatMessage), (changed[2].Message, changed[2].ChatMessageType));
        }

        [Fact]
        public async Task AccountsShowTheirVehicleAndPasswordsChangeByTheRules()
        {
            var ella = await server.SignIn("ella", "Welkom01!", register: false);
            var bram = await server.SignIn("bram", "Welkom02!", register: false);
            var users = UserAccountHandler.Instance;
            Assert.Equal("Taxi 101 (GV-123-X)", (await users.GetUserAccountAsync(ella)).UnitName);
            Assert.Null((await users.GetUserAccountAsync(bram)).UnitName);

            // One call reports both failures: the wrong old password and the length rule, with 8
            // as its parameter.
            var errors = await users.ChangePasswordAsync(bram, new ChangePasswordModel { OldPassword = "wrong", NewPassword = "kort" });
            Assert.Contains(errors, e => e.EditPasswordValidationError == EditPasswordValidationError.PasswordIncorrect);
            Assert.Contains(errors, e => e.EditPasswordValidationError == EditPasswordValidationError.PasswordRequiredLength && e.OptionalErrorParamater == "8");
            Assert.Empty(await users.ChangePasswordAsync(bram, new ChangePasswordModel { OldPassword = "Welkom02!", NewPassword = "Nieuw-Wachtwoord3" }));
            // Signing in with the new password proves the change took effect; the next change
            // restores the old one so later tests can still sign in.
            await server.SignIn("bram", "Nieuw-Wachtwoord3", register: false);
            Assert.Empty(await users.ChangePasswordAsync(bram, new ChangePasswordModel { OldPassword = "Nieuw-Wachtwoord3", NewPassword = "Welkom02!" }));

            // Forgot-password is sent from a client that never signed in.
            Assert.False((await users.ForgotPasswordAsync(server.Client(), "ella@example.com")).HasError);
        }

        [Fact]
        public async Task AShiftIsConnectedStartedStoppedAndDisconnected()
        {
            var client = await server.SignIn("bram", "Welkom02!", register: false);
            var shifts = ShiftHandler.Instance;
            var at = new LatLngModel(52.09, 5.12);
            // Before connecting there is no shift; unit 999 does not exist and unit 101 answers
            // ShiftStateUnexpected.
            Assert.Equal(ApiErrorCodes.ShiftNotFound, (await shifts.GetCurrentShift(client)).ErrorMessage);
            Assert.Equal(ApiErrorCodes.UnitNotFound, (await shifts.Connect(client, 999)).ErrorMessage);
            Assert.Equal(ApiErrorCodes.ShiftStateUnexpected, (await shifts.Connect(client, 101)).ErrorMessage);

            Assert.False((await shifts.Connect(client, 102)).HasError);
            Assert.False((await shifts.Start(client, at)).HasError);
            Assert.False((await shifts.SendAlive(client, new AliveModel { Lat = 52.1, Lng = 5.1 })).HasError);
            // A started shift cannot be disconnected until it is stopped.
            Assert.Equal(ApiErrorCodes.ShiftStateUnexpected, (await shifts.Disconnect(client)).ErrorMessage);
            var shift = (await shifts.GetCurrentShift(client)).Content;
            Assert.Equal((102, ShiftConnectionState.LoggedOn), (shift.Unit.Id, shift.ShiftConnectionState));

            Assert.False((await shifts.Stop(client, at)).HasError);
            Assert.False((await shifts.Disconnect(client)).HasError);
            Assert.False((await shifts.Reconnect(client)).HasError);
            // The final disconnect passes force: true and leaves the shift Disconnected.
            Assert.False((await shifts.Disconnect(client, force: true)).HasError);
            Assert.Equal(ShiftConnectionState.Disconnected, (await shifts.GetCurrentShift(client)).Content.ShiftConnectionState);
        }

        [Fact]
        public async Task ThePaymentRunsWithItsUrlThenEndsByItself()
        {
            var payments = PaymentHandler.Instance;
            var client = await server.SignIn("ella", "Welkom01!");
            var active = (await payments.GetActivePayment(client)).Content;
            Assert.Equal("https://pay.example/qr/3001", active.PaymentUrl);
            Assert.Null(active.EndTime);
            Assert.Equal(active.Id, (await payments.GetPaymentStatus(client, active.Id)).Content.Id);

            // A second server runs from a copy of the data in which the payment ends at once and
            // is canceled; the file is deleted once Start returns.
            var data = ServerFixture.DataWith(d => { d["PaymentEndsAfterSeconds"] = 0; d["PaymentCanceled"] = true; });
            var (app, url) = await ServerFixture.Start(data);
            File.Delete(data);
            // await using disposes the second server when the block ends.
            await using (app)
            {
                client = await server.SignIn("ella", "Welkom01!", url: url);
                var ended = (await payments.GetActivePayment(client)).Content;
                // The first query after the end still returns the payment, canceled and with an
                // EndTime; the next returns null.
                Assert.Equal((3001, true), (ended.Id, ended.Canceled));
                Assert.NotNull(ended.EndTime);
                Assert.Null((await payments.GetActivePayment(client)).Content);
            }
        }

        [Fact]
        public async Task TheBackendVersionIsNewerThanTheApp()
        {
            var client = await server.SignIn("bram", "Welkom02!", register: false);
            var latest = (await AppVersionHandler.Instance.GetCurrentVersion(client)).Content;
            // Any version the backend reports must compare above 1.0.0 through AppVersionInfo's <
            // operator.
            Assert.True(new AppVersionInfo("1.0.0", "0") < latest);
        }

        [Fact]
        public async Task TripsAndChatNeedARegisteredDevice()
        {
            var client = await server.SignIn("bram", "Welkom02!", register: false);
            // Without a registered device the trip list fails with DeviceNotFound.
            Assert.Equal(ApiErrorCodes.DeviceNotFound, (await TripHandler.Instance.GetActiveTrips(client)).ErrorMessage);

            Assert.Equal("2", (await client.RegisterDevice()).Content);
            // Once registered, the client sees its one pending trip and chat works.
            Assert.Equal(70010, (await TripHandler.Instance.GetActiveTrips(client)).NewTrips.Single().OrderNumber);
            Assert.False((await ChatMessageHandler.Instance.GetChatMessages(client, null)).HasError);

            // The phone's token changed: the new one is registered, then the old one unregistered.
            var old = client.DeviceToken;
            // A fresh random token of 32 hex digits, from format "N".
            client.DeviceToken = Guid.NewGuid().ToString("N");
            Assert.False((await client.RegisterDevice()).HasError);
            Assert.False((await client.UnregisterDevice(old)).HasError);
            Assert.False((await ChatMessageHandler.Instance.GetChatMessages(client, null)).HasError);
            // Going back to the old, now unregistered token shows the unregister took effect: chat
            // then fails with DeviceNotFound.
            client.DeviceToken = old;
            Assert.Equal(ApiErrorCodes.DeviceNotFound, (await ChatMessageHandler.Instance.GetChatMessages(client, null)).ErrorMessage);
        }
    }
}
