using System;
using System.IO;
using System.Threading;
using EllaRen.Services.AppVersion;
using EllaRen.Tests.Server;
using EllaRen.Tests.Storage;
using EllaRen.ViewModels;
using EllaRen.ViewModels.Base;
using EllaRen.Views;
using EllaRen.Views.Popups;
using MDTWeb.Handlers;
using MDTWeb.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace EllaRen.Tests.Jobs
{
    /// <summary>Jobs 10-15: settings, edit password, about, payments, warnings, update popup.</summary>
    [Collection(DataFolder.Name)]
    public class FeatureJobsTests
    {
        const string PaymentBanner = "A payment is waiting.";

        static string Run(string line) => AppSession.Run(line);

        /// <summary>
        /// Resolved through DependencyService on each use, so every test sees the same registered
        /// service and its LatestVersion.
        /// </summary>
        static IAppVersionService Versions => DependencyService.Get<IAppVersionService>();

        static string WaitFor(Func<string, bool> until, int seconds = 15) => AppSession.WaitFor(until, seconds: seconds);

        /// <summary>Signed in as ella on a fresh folder; a version just checked keeps the update popup away.</summary>
        static void SignedIn(string dataFile = null, bool reset = true)
        {
            if (reset) AppSession.ResetServer(dataFile);
            // With the latest version set to the current one, the version check at start finds
            // nothing newer and the update popup stays away.
            // NewerBackendVersionShowsTheUpdatePopup clears it instead.
            Versions.LatestVersion = Versions.CurrentVersion;
            AppSession.Start();
            AppSession.SignIn();
        }

        /// <summary>
        /// The host is shared by the process, so these run once. "paymentstatus &lt;id&gt;" asks
        /// the backend for that payment's status, and "redirect &lt;page&gt;" routes to a page by
        /// name.
        /// </summary>
        static FeatureJobsTests()
        {
            // What the Android head does with a payment status notification, and a notification tap.
            AppSession.Host.AddCommand("paymentstatus", id => PaymentHandler.Instance.GetPaymentStatus(App.MDTClient, int.Parse(id)));
            AppSession.Host.AddCommand("redirect", App.RedirectToPage);
        }

        /// <summary>
        /// Answers each open alert with its cancel button, or accept when there is none, until no
        /// alert is open, then lets the main thread settle.
        /// </summary>
        static void CloseAlerts()
        {
            while (AppSession.Host.OpenDialog is AlertArguments alert) AppSession.Host.Answer(alert.Cancel ?? alert.Accept);
            AppSession.Host.WaitForIdle();
        }

        [Fact]
        public void SettingsKeepTheNavigationAppWhichTripNavigationUses()
        {
            SignedIn();
            Run("select DrawerMenuItemsListView 2");
            // Picks index 2 in the navigation picker, then restarts on the same data folder to
            // show the choice was stored. The trip's navigate button then offers an action sheet,
            // and answering it opens the chosen app's link.
            Run("select navigationSoftwarePicker 2");
            AppSession.Start(newFolder: false);
            Run("select DrawerMenuItemsListView 2");
            Assert.Contains("picker navigationSoftwarePicker: Waze", Run("show"));
            Run("tap GoToEditPasswordLayout");
            Assert.IsType<EditPasswordView>(AppSession.Host.VisiblePage);
            Run("back");
            Run("tap GoToAboutLayout");
            Assert.IsType<AboutView>(AppSession.Host.VisiblePage);
            Run("back");

            Run("select DrawerMenuItemsListView 0");
            Run("select tripsListView 0");
            Assert.Contains("action sheet:", Run("tap NavigateToButton"));
            Assert.Contains("open https://waze.com/ul?ll=", Run("answer Stationsplein 1, Utrecht"));
        }

        [Fact]
        public void EditPasswordShowsChecksAndBackendRulesThenChangesIt()
        {
            SignedIn();
            try
            {
                Run("select DrawerMenuItemsListView 2");
                Run("tap GoToEditPasswordLayout");
                // Empty fields give the client-side message. A wrong old password with a short but
                // matching new one passes the local checks and reaches the backend, whose two
                // errors are both shown.
                Run("tap changePasswordButton");
                Assert.Contains("validationMessageLabel: Fill in the old and the new password.", Run("show"));

                Run("enter oldPasswordEntry wrong");
                Run("enter newPasswordEntry abc");
                Run("enter newPasswordValidationEntry abc");
                Run("tap changePasswordButton");
                var shown = Run("show");
                Assert.Contains("The old password is incorrect.", shown);
                Assert.Contains("at least 8 characters", shown);

                Run("enter oldPasswordEntry Welkom01!");
                Run("enter newPasswordEntry Nieuw123!");
                Run("enter newPasswordValidationEntry Nieuw123!");
                // A valid change shows the toast and returns to settings. Drawer entry 3 leads
                // back to sign-in, where the old password is refused and the new one works.
                Assert.Contains("toast: Your password has been changed.", Run("tap changePasswordButton"));
                Assert.IsType<SettingsView>(AppSession.Host.VisiblePage);

                Run("select DrawerMenuItemsListView 3");
                Assert.Contains("Invalid e-mail address or password", AppSession.SignIn("ella", "Welkom01!"));
                CloseAlerts();
                AppSession.SignIn("ella", "Nieuw123!");
                Assert.IsType<MainPageView>(App.Current.MainPage.Navigation.NavigationStack[0]);
            }
            finally
            {
                // The reset reloads the data file, which restores the original password for later
                // tests even when an assertion fails.
                AppSession.ResetServer();
            }
        }

        [Fact]
        public void AboutShowsTheVersionAndOpensThePrivacyStatement()
        {
            SignedIn(reset: false);
            Run("select DrawerMenuItemsListView 2");
            Run("tap GoToAboutLayout");
            Assert.Contains($"[0] Version {Xamarin.Essentials.AppInfo.VersionString} (", Run("show"));

            // The privacy-statement tap writes its browse line to the console, so Console.Out is
            // swapped for a StringWriter and put back in finally.
            var console = Console.Out;
            var browsed = new StringWriter();
            Console.SetOut(browsed);
            try { Run("tap PrivacyStatement"); }
            finally { Console.SetOut(console); }
            Assert.Contains("browse https://www.example.com/privacy", browsed.ToString());
        }

        [Fact]
        public void ActivePaymentBannerOpensTheQRCodeUntilThePaymentEnds()
        {
            var started = DateTime.UtcNow;
            // The payment is set to end after 15 seconds. Sleeping until 16 seconds past the
            // test's own start lets it end before its status is asked.
            SignedIn(ServerFixture.DataWith(d => d["PaymentEndsAfterSeconds"] = 15));
            try
            {
                Assert.Contains(PaymentBanner, WaitFor(s => s.Contains(PaymentBanner)));
                Run("tap reducedFunctionWarning");
                // Tapping the banner opens the QR page, whose view model holds the payment's URL
                // and a generated QR image.
                var qr = (QRPaymentViewModel)AppSession.Host.VisiblePage.BindingContext;
                Assert.Equal("https://pay.example/qr/3001", qr.Payment.PaymentUrl);
                Assert.IsType<StreamImageSource>(qr.QRCode);

                Thread.Sleep(started.AddSeconds(16) - DateTime.UtcNow);
                // The status push reports success, returns to the trips page and clears the
                // banner. A later redirect to the QR page is refused with a toast.
                Assert.Contains("alert: myPOS payment | The payment was successful.", Run("paymentstatus 3001"));
                Assert.IsType<TripsView>(AppSession.Host.VisiblePage);
                CloseAlerts();
                Assert.DoesNotContain(PaymentBanner, Run("show"));

                Assert.Contains("toast: There is no active payment.", Run("redirect " + nameof(QRPaymentViewModel)));
                Assert.IsType<TripsView>(AppSession.Host.VisiblePage);
            }
            finally
            {
                CloseAlerts();   // the ended payment, reported once more to the QR page
                AppSession.ResetServer();
            }
        }

        [Fact]
        public void WarningBannersShowOfflineAndNotificationsOff()
        {
            SignedIn(reset: false);
            try
            {
                // "offline" and "online" switch the host's connectivity, and the banner text is
                // looked for in both the command output and the next screen.
                Assert.Contains("No internet connection.", Run("offline") + Run("show"));
                Assert.DoesNotContain("No internet connection.", Run("online") + Run("show"));

                // With notifications off, the trips page shows the banner, and tapping it asks to
                // open notification settings. The finally block restores both states so later
                // tests see no banner.
                Run("notifications off");
                Run("select DrawerMenuItemsListView 0");
                Assert.Contains("Notifications are off.", Run("show"));
                Assert.Contains("open settings: notifications of", Run("tap reducedFunctionWarning"));
            }
            finally
            {
                Run("online");
                Run("notifications on");
            }
        }

        [Fact]
        public void NewerBackendVersionShowsTheUpdatePopup()
        {
            // Clearing LatestVersion makes the check at sign-in find the backend's newer version
            // and show the popup. DOWNLOAD NOW opens the store link and LATER closes the popup to
            // the trips page.
            Versions.LatestVersion = null;
            AppSession.Start();
            AppSession.SignIn();
            Assert.IsType<UpdatePopupView>(AppSession.Host.VisiblePage);
            Assert.Contains("open https://play.google.com/store/apps/details?id=", Run("tap DOWNLOAD NOW"));
            Run("tap LATER");
            Assert.IsType<TripsView>(AppSession.Host.VisiblePage);
        }

        [Fact]
        public void OnlyTheFirstWarningInPriorityShows()
        {
            Assert.NotNull(AppSession.Host);
            // The priority is no internet, then notifications off, then an active payment. Each of
            // the six sets here moves the visible warning, and each move raises one VisibleWarning
            // change.
            var monitor = AppSession.Host.MainThread.Invoke(() => new AppFeaturesMonitor());
            var changed = 0;
            monitor.PropertyChanged += (s, e) => changed += e.PropertyName == nameof(AppFeaturesMonitor.VisibleWarning) ? 1 : 0;
            monitor.HasActivePayment = true;
            monitor.IsNotificationEnabled = false;
            monitor.HasInternetAccess = false;
            Assert.Equal(VisibleWarning.NoInternet, monitor.VisibleWarning);
            monitor.HasInternetAccess = true;
            Assert.Equal(VisibleWarning.NoNotifications, monitor.VisibleWarning);
            monitor.IsNotificationEnabled = true;
            Assert.Equal(VisibleWarning.ActivePayment, monitor.VisibleWarning);
            monitor.HasActivePayment = false;
            Assert.Equal(VisibleWarning.None, monitor.VisibleWarning);
            Assert.Equal(6, changed);
        }

        [Fact]
        public void VersionsCompareByNumberAndAreCheckedOncePerInterval()
        {
            // Versions compare by number, part by part, so 1.10 ranks above 1.9. Equal versions
            // are not less, and a version with a non-numeric code is not reported as older.
            Assert.True(new AppVersionInfo("1.9", "9") < new AppVersionInfo("1.10", "10"));
            Assert.False(new AppVersionInfo("2.1.0", "210").CompareTo(new AppVersionInfo("2.1.0", "210")) < 0);
            Assert.False(new AppVersionInfo("1.0", "beta").CompareTo(new AppVersionInfo("2.1.0", "210")) < 0);

            SignedIn(reset: false);
            Versions.LatestVersion = null;
            // With no known latest version, ShouldUpdate asks the backend, stores code 210 and
            // returns true. The call right after returns false.
            Assert.True(Versions.ShouldUpdate(App.MDTClient).GetAwaiter().GetResult());
            Assert.Equal("210", Versions.LatestVersion.VersionCode);
            Assert.False(Versions.ShouldUpdate(App.MDTClient).GetAwaiter().GetResult());
        }

        [Fact]
        public void AppKeepsTheActivePaymentAndTellsHowItEnded()
        {
            SignedIn(reset: false);
            CloseAlerts();
            var payments = PaymentHandler.Instance;
            // OnPaymentChanged keeps the active payment's id in app settings and clears it for
            // null. An ended payment also clears it and raises an alert saying whether it was
            // canceled or successful, even for id 8, which was never active.
            payments.OnPaymentChanged(new Payment { Id = 7 });
            Assert.Equal(7, App.AppSettings.ActivePaymentId);
            payments.OnPaymentChanged(null);
            Assert.Null(App.AppSettings.ActivePaymentId);

            payments.OnPaymentChanged(new Payment { Id = 7 });
            payments.OnPaymentChanged(new Payment { Id = 7, EndTime = DateTime.UtcNow, Canceled = true });
            AppSession.Host.WaitForIdle();
            Assert.Null(App.AppSettings.ActivePaymentId);
            Assert.Contains("The payment was canceled.", Run("show"));
            CloseAlerts();
            payments.OnPaymentChanged(new Payment { Id = 8, EndTime = DateTime.UtcNow });
            AppSession.Host.WaitForIdle();
            Assert.Contains("The payment was successful.", Run("show"));
            CloseAlerts();
            // The banner's delayed showing of the payments above ends as a page's disappearing ends it.
            AppSession.Host.MainThread.Invoke(() => ((BaseViewModel)AppSession.Host.VisiblePage.BindingContext).AppFeaturesMonitor.OnViewDisappearing());
        }
    }
}
