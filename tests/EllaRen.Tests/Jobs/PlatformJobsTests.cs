/*
 * Drives the app through AppSession's text commands ("show", "tap", "select", "enter", "answer")
 * and asserts on the screen text they print, for starting on a named page, data notifications, the
 * keyboard mode per page and the mocked backend. A data notification is simulated by Push, which
 * calls a handler the way a push would and waits for the host to go idle before the next "show"
 * reads the screen. The mocked-backend test instead runs the example program as a separate dotnet
 * process through Example, which marks the end of each command's output with a numbered echo. The
 * class is in the DataFolder collection, so xUnit runs it one at a time with the other classes of
 * that collection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using EllaRen.Tests.Server;
using EllaRen.Tests.Storage;
using EllaRen.ViewModels;
using EllaRen.Views;
using MDTWeb.Handlers;
using MDTWeb.Models;
using MDTWeb.Service.Requests;
using SolneTor.Rest;
using Xunit;

namespace EllaRen.Tests.Jobs
{
    /// <summary>Jobs 16, 17 and 19: notification start and data notifications, the mocked backend, the keyboard.</summary>
    [Collection(DataFolder.Name)]
    public class PlatformJobsTests
    {
        /// <summary>
        /// Returns what the session printed for this one command line.
        /// </summary>
        static string Run(string line) => AppSession.Run(line);

        /// <summary>
        /// Hands the given run function to AppSession.WaitFor, so Example.WaitFor can poll its own
        /// process with the same waiting logic the in-process tests use.
        /// </summary>
        static string WaitFor(Func<string, string> run, Func<string, bool> until) => AppSession.WaitFor(until, run: run);

        /// <summary>A data notification as the Android head hands it to the handlers (example/Program.cs).</summary>
        static void Push(Func<Task> toHandlers)
        {
            // Task.Run moves the handler call off the calling thread and Wait blocks until it
            // ends; WaitForIdle then lets the UI updates it queued finish, so a following "show"
            // sees them.
            Task.Run(toHandlers).Wait();
            AppSession.Host.WaitForIdle();
        }

        [Fact]
        public void OpenShowsTheNamedPageOnlyAfterAStoredSignIn()
        {
            // The first start is on a fresh folder with no stored token, so the login page wins
            // over the named view model; only after SignIn does a restart on the same folder open
            // the named page.
            AppSession.ResetServer();
            AppSession.Start(nameof(ChatViewModel));
            Assert.IsType<LoginView>(AppSession.Host.VisiblePage);
            AppSession.SignIn();

            AppSession.Start(nameof(ChatViewModel), newFolder: false);
            // Polls until the chat page has loaded its content, since the page can show before its
            // messages arrive.
            Assert.Contains("Voertuigcontrole", WaitFor(Run, s => s.Contains("(ChatView)") && s.Contains("Voertuigcontrole")));
            AppSession.Start(nameof(QRPaymentViewModel), newFolder: false);
            Assert.Contains("(QRPaymentView)", WaitFor(Run, s => s.Contains("24.50")));
            // A name that matches no view model falls back to the trips page.
            AppSession.Start("NoSuchViewModel", newFolder: false);
            Assert.Contains("(TripsView)", Run("show"));
        }

        [Fact]
        public async Task DataNotificationsRefreshTripsShiftAndPayment()
        {
            // The payment in this data ends 15 s after the server starts; the file is deleted once
            // ResetServer has been given it.
            var data = ServerFixture.DataWith(d => d["PaymentEndsAfterSeconds"] = 15);
            AppSession.ResetServer(data);
            File.Delete(data);
            // One second past the server's 15 s, so the sleep below surely waits until the payment
            // is over.
            var paymentEnds = DateTime.UtcNow.AddSeconds(16);
            AppSession.Start();
            AppSession.SignIn();
            Run("tap LATER");
            // Matches the break-time label in h:mm:ss form; whether it is present tells whether
            // the old shift's break is still shown.
            var breakTime = new Regex(@"label \d+:\d\d:\d\d");
            var shown = WaitFor(Run, s => s.Contains("J. Bakker"));
            Assert.Matches(breakTime, shown);

            // The backend changes behind the app's back, on the device token the host handed over
            // (registered by the app's sign-in: device calls need it); the app learns of it only by notification.
            var other = new ServerFixture().Client(device: AppSession.DeviceToken, url: AppSession.Url);
            // The second client signs in on its own, so the app's session and token stay
            // untouched.
            Assert.False((await other.NewAccessTokenRequest(other.TokenAddress, "ella", "Welkom01!")).HasError);
            var at = new LatLngModel(52.09, 5.12);
            Assert.False((await other.PostAsync<Empty>(MDTWebRequestMessage.RefuseTrips(other.BaseAddress, new[] { 70001 }))).HasError);
            Assert.False((await other.PostAsync<Empty>(MDTWebRequestMessage.StopShift(other.BaseAddress, at))).HasError);
            Assert.False((await other.PostAsync<Empty>(MDTWebRequestMessage.StartShift(other.BaseAddress, at))).HasError);
            // Without a notification the app still shows the refused trip.
            Assert.Contains("J. Bakker", Run("show"));

            // Only the trips are reloaded: the refused trip disappears while the break label of
            // the old shift stays.
            Push(() => ViewModelLocator.Resolve<ITripHandler>().GetActiveTrips(App.MDTClient));
            shown = Run("show");
            Assert.DoesNotContain("J. Bakker", shown);
            Assert.Matches(breakTime, shown);

            Push(async () =>
            {
                var shifts = ViewModelLocator.Resolve<IShiftHandler>();
                var shift = await shifts.GetCurrentShift(App.MDTClient);
                // OnShiftChanged is reached only when the shift request succeeds; after the stop
                // and restart the new shift has no break label.
                if (!shift.HasError) shifts.OnShiftChanged(shift.Content);
            });
            Assert.DoesNotMatch(breakTime, Run("show"));

            // Sleeps until paymentEnds, with the span clamped at zero because Thread.Sleep throws
            // on a negative TimeSpan other than -1 ms.
            Thread.Sleep(TimeSpan.FromTicks(Math.Max(0, (paymentEnds - DateTime.UtcNow).Ticks)));
            // No result alert appears by itself; the payment outcome shows only once the
            // notification for payment 3001 is pushed.
            Assert.DoesNotContain("alert:", Run("show"));
            Push(() => ViewModelLocator.Resolve<IPaymentHandler>().GetPaymentStatus(App.MDTClient, 3001));
            Assert.Contains("myPOS payment | The payment was successful.", Run("show"));
        }

        [Fact]
        public void ChatResizesForTheKeyboardAndLeavingItPans()
        {
            AppSession.ResetServer();
            AppSession.Start();
            AppSession.SignIn();
            Run("tap LATER");

            // Joins the select output and the following show, so the keyboard line counts wherever
            // it is printed; menu item 1 (chat) resizes, item 0 (trips) pans.
            Assert.Contains("keyboard: resize", Run("select DrawerMenuItemsListView 1") + Run("show"));
            Assert.Contains("keyboard: pan", Run("select DrawerMenuItemsListView 0") + Run("show"));

            // With the app in the background no activity is current: hiding the keyboard does nothing.
            var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
            // The activity is put back in finally, so a throw from HideKeyboard still restores it
            // for later tests; the test passes when HideKeyboard does not throw.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = null;
            try { Xamarin.Forms.DependencyService.Get<EllaRen.Services.Keyboard.IKeyboardService>().HideKeyboard(); }
            finally { Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity; }
        }

        [Fact]
        public void MockedBackendServesItsTestUsers()
        {
            // Disposal at the end of the method sends "quit" and ends the child process.
            using var app = new Example("--mocked");
            app.Run("enter userNameEntry wrong");
            app.Run("enter passwordEntry password1");
            // A wrong user name gives the alert, which must be answered before the next entry,
            // retried with the same password.
            Assert.Contains("alert: Log on | Invalid e-mail address or password.", app.Run("tap loginButton"));
            app.Run("answer OK");
            app.Run("enter userNameEntry driver");
            app.Run("tap loginButton");
            Assert.Contains("Mia Jansen", app.WaitFor(s => s.Contains("(TripsView)")));
            Assert.Contains("toast: Trip accepted", app.Run("tap AcceptTripsButton"));

            app.Run("select DrawerMenuItemsListView 1");
            // The newline makes the match end right after "Messages".
            app.WaitFor(s => s.Contains("[1] Messages" + Environment.NewLine));
            app.Run("enter newMessageEntry Hallo mock");
            app.Run("tap sendMessageButton");
            app.WaitFor(s => s.Contains("] Hallo mock"));
            app.Run("tap Yes");
            // Waits until the Yes button is gone, meaning the answer was taken.
            app.WaitFor(s => !s.Contains("[Yes]"));
            app.Run("tap Fill in");
            // Walks the checklist in order: a toggle answer, a number, free text, then send; every
            // answer is followed by "next".
            foreach (var step in new[] { "tap checkListNextButton", "tap answerToggleButton_Off", "tap checkListNextButton",
                "enter numericInputEntry 12345", "tap checkListNextButton", "enter freeInputEditor ok", "tap checkListNextButton", "tap checkListSendButton" })
                app.Run(step);
            Assert.Contains("Vehicle check | ", app.WaitFor(s => s.Contains("(ChatView)") && s.Contains("Checklist sent")));

            app.Run("select DrawerMenuItemsListView 2");
            app.Run("tap GoToEditPasswordLayout");
            app.Run("enter oldPasswordEntry password1");
            app.Run("enter newPasswordEntry Nieuw-Wacht3");
            app.Run("enter newPasswordValidationEntry Nieuw-Wacht3");
            Assert.Contains("toast: Your password has been changed.", app.Run("tap changePasswordButton"));
        }

        /// <summary>
        /// The example program in its own process (App's client and chat handler are the process's),
        /// on a fresh data folder; a command's output is what it printed before the next echo.
        /// </summary>
        sealed class Example : IDisposable
        {
            readonly Process process;
            readonly StringBuilder output = new StringBuilder();
            int marks;

            public Example(params string[] args)
            {
                // The trailing separator is trimmed so DirectoryInfo names the last folder; for a
                // build folder tests/EllaRen.Tests/bin/<config>/<framework>, five parents up is
                // the repository root, and the dll is looked up under
                // example/bin/<config>/<framework>.
                var build = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
                var dll = Path.Combine(build.Parent.Parent.Parent.Parent.Parent.FullName, "example", "bin", build.Parent.Name, build.Name, "example.dll");
                var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
                start.ArgumentList.Add(dll);
                foreach (var arg in args) start.ArgumentList.Add(arg);
                // A new GUID-named folder under the temp path for each instance, so every Example
                // starts on an empty data folder.
                start.Environment[DataFolder.Name] = Path.Combine(Path.GetTempPath(), "EllaRen.Tests", Guid.NewGuid().ToString("N"));
                process = Process.Start(start);
                // The callback runs on a thread-pool thread, so appends and reads of output share
                // the lock.
                process.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
                // Standard error is read and dropped so its pipe never fills and blocks the child.
                process.ErrorDataReceived += (_, e) => { };
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
            }

            public string Run(string line)
            {
                int from;
                // Where output stood before this command, so only its own output is searched.
                lock (output) from = output.Length;
                var mark = $"> #{++marks}";
                process.StandardInput.WriteLine(line);
                // Sends the mark without its "> " prefix; the search below expects the echo to
                // carry it, for example "#3" is searched for as "> #3" on the third call.
                process.StandardInput.WriteLine(mark.Substring(2));
                // Polls every 50 ms for up to 30 s; the text before the mark is the command's
                // output, and a timeout reports the command line.
                for (var end = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < end; Thread.Sleep(50))
                {
                    lock (output)
                    {
                        var text = output.ToString(from, output.Length - from);
                        var at = text.IndexOf(mark, StringComparison.Ordinal);
                        if (at >= 0) return text.Substring(0, at);
                    }
                }
                throw new TimeoutException(line);
            }

            public string WaitFor(Func<string, bool> until) => PlatformJobsTests.WaitFor(Run, until);

            public void Dispose()
            {
                process.StandardInput.WriteLine("quit");
                // Gives the process 10 s to quit on its own before it is killed.
                if (!process.WaitForExit(10000)) process.Kill();
                process.Dispose();
            }
        }
    }
}
