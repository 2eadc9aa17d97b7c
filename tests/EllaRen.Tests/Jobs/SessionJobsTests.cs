/*
 * Covers start and resume, sign-in, forgot password, the menu and log off by driving AppSession
 * and checking the printed screen, the token kept in App.AppSettings and the depth of the
 * navigation stack. State read from or sent to Xamarin.Forms goes through the host's main thread,
 * and OnMain also waits for the host to go idle, so the next screen read sees the outcome of
 * lifecycle calls such as SendSleep and SendResume.
 */
using System;
using System.Net;
using System.Net.Sockets;
using EllaRen.Tests.Storage;
using Xamarin.Forms;
using Xunit;

namespace EllaRen.Tests.Jobs
{
    /// <summary>Jobs 1-5: start and resume, sign in, forgot password, menu, log off.</summary>
    [Collection(DataFolder.Name)]
    public class SessionJobsTests
    {
        static string Show() => AppSession.Run("show");

        /// <summary>
        /// Reads the stored token each time, so it reflects what the app last saved.
        /// </summary>
        static bool TokenValid => App.AppSettings.GetAccessTokenModel().IsValid();

        /// <summary>
        /// Read through the host's main thread like the other UI state in these tests; 1 means
        /// login is the only page left.
        /// </summary>
        static int NavigationStackCount => AppSession.Host.MainThread.Invoke(() => Application.Current.MainPage.Navigation.NavigationStack.Count);

        static void OnMain(Action action)
        {
            // Invoke takes a function, so the action is wrapped to return a dummy 0.
            AppSession.Host.MainThread.Invoke(() => { action(); return 0; });
            AppSession.Host.WaitForIdle();
        }

        [Fact]
        public void StartShowsLoginThenTheMainPageWithTheStoredToken()
        {
            AppSession.ResetServer();
            AppSession.Start();
            Assert.Contains("(LoginView)", Show());
            AppSession.SignIn();

            // Restarting on the same folder keeps the stored token, so the main page opens with
            // the account loaded.
            AppSession.Start(newFolder: false);
            var shown = Show();
            Assert.Contains("(TripsView)", shown);
            Assert.Contains("fullNameLabel: Ella de Vries", shown);
            Assert.Equal("ella@example.com", App.UserAccount?.Email);
        }

        [Fact]
        public void StartDropsTheTokenOnTheFirstLaunchAndWhenItIsInvalid()
        {
            AppSession.ResetServer();
            AppSession.Start();
            AppSession.SignIn();
            var token = App.AppSettings.GetAccessTokenModel();

            // A new folder with the valid token copied in counts as a first launch, and the token
            // is dropped anyway.
            DataFolder.UseNew();
            App.AppSettings.SetAccessTokenModelAsync(token).Wait();
            AppSession.Start(newFolder: false);
            Assert.Contains("(LoginView)", Show());
            Assert.False(TokenValid);

            // Without a refresh token the stored token is invalid, and start clears the access
            // token too.
            token.RefreshToken = null;
            App.AppSettings.SetAccessTokenModelAsync(token).Wait();
            AppSession.Start(newFolder: false);
            Assert.Contains("(LoginView)", Show());
            Assert.Null(App.AppSettings.GetAccessTokenModel().AccessToken);
        }

        [Fact]
        public void ResumeReloadsTheAccountAndLogsOffOnceTheTokenIsRefused()
        {
            AppSession.ResetServer();
            var app = AppSession.Start();
            AppSession.SignIn();
            // Sleep, clearing the account and resume run in one main-thread call, so the resume
            // alone must reload the account.
            OnMain(() => { app.SendSleep(); App.UserAccount = null; app.SendResume(); });
            Assert.Equal("ella@example.com", App.UserAccount?.Email);

            // The backend forgets its tokens: the refresh is refused (invalid_grant) and the token dropped.
            AppSession.ResetServer();
            OnMain(app.SendResume);
            Assert.False(TokenValid);
            OnMain(app.SendResume);
            Assert.Contains("(LoginView)", Show());
            Assert.Equal(1, NavigationStackCount);
        }

        [Fact]
        public void SignInStoresTheTokenRegistersTheDeviceAndOpensTheMainPage()
        {
            AppSession.ResetServer();
            AppSession.Start();
            AppSession.Run("enter userNameEntry ella");
            // With only a user name entered the log-on button stays disabled.
            Assert.Contains("loginButton: LOG ON (disabled)", Show());

            AppSession.SignIn();
            Assert.True(TokenValid);
            var shown = Show();
            // The trips are asked with the device token: only a registered device gets them.
            Assert.Contains("J. Bakker", shown);
            Assert.Equal(1, NavigationStackCount);
        }

        [Fact]
        public void SignInFailuresAlertOrToastAndKeepNoToken()
        {
            AppSession.ResetServer();
            AppSession.Start();
            Assert.Contains("alert: Log on | Invalid e-mail address or password. | [OK]", AppSession.SignIn("ella", "wrong"));
            AppSession.Run("answer OK");

            // The backend refuses to register a blank device token.
            OnMain(() => App.UpdateDeviceToken(""));
            Assert.Contains("alert: Log on | This device could not be registered. Please try again. | [OK]", AppSession.SignIn());
            AppSession.Run("answer OK");
            Assert.False(TokenValid);
            Assert.Contains("(LoginView)", Show());

            // Binding port 0 gets a free port from the system; stopping right away leaves a URL
            // where nothing listens, so the sign-in cannot connect.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var unreachable = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("MDTWEB_BASE_URL", unreachable);
            try
            {
                Assert.Contains("toast: Something went wrong. Please try again.", AppSession.SignIn());
            }
            finally
            {
                // Restored in finally so later sign-ins reach the test server again even when the
                // assertion fails.
                Environment.SetEnvironmentVariable("MDTWEB_BASE_URL", AppSession.Url);
            }
            Assert.False(TokenValid);
        }

        [Fact]
        public void ForgotPasswordSendsTheAddressAndReturnsToLogin()
        {
            // No ResetServer: sending the reset address needs no prior sign-in.
            AppSession.Start();
            AppSession.Run("tap forgotPasswordButton");
            Assert.Contains("'forgotPasswordSendButton' is disabled", AppSession.Run("tap forgotPasswordSendButton"));

            AppSession.Run("enter emailAddressEntry ella@example.com");
            Assert.Contains("toast: An e-mail has been sent to ella@example.com.", AppSession.Run("tap forgotPasswordSendButton"));
            Assert.Contains("(LoginView)", Show());
        }

        [Fact]
        public void MenuShowsTheAccountAndEachItemGoesWhereItSays()
        {
            AppSession.ResetServer();
            AppSession.Start();
            AppSession.SignIn();
            var shown = Show();
            Assert.Contains("fullNameLabel: Ella de Vries", shown);
            Assert.Contains("emailLabel: ella@example.com", shown);
            Assert.Contains("unitConnectionStringLabel: Connected to vehicle Taxi 101 (GV-123-X)", shown);
            Assert.Contains("Messages | 2", shown);

            // Menu index paired with the page it must open, ending back on trips.
            foreach (var (index, view) in new[] { (1, "ChatView"), (2, "SettingsView"), (0, "TripsView") })
            {
                AppSession.Run($"select DrawerMenuItemsListView {index}");
                Assert.Contains($"({view})", Show());
            }
        }

        [Fact]
        public void LogOffUnregistersTheDeviceClearsTheTokenAndLeavesOnlyLogin()
        {
            AppSession.ResetServer();
            AppSession.Start();
            AppSession.SignIn();
            AppSession.Run("select DrawerMenuItemsListView 3");
            var shown = Show();
            Assert.Contains("(LoginView)", shown);
            Assert.Contains("userNameEntry: \"ella\"", shown);
            Assert.Equal(1, NavigationStackCount);
            Assert.False(TokenValid);
            // The device is already unregistered, so a second unregister gets 404.
            Assert.Equal(404, App.MDTClient.UnregisterDevice(null).GetAwaiter().GetResult().StatusCode);

            // The next driver's menu shows that driver's account, "-" without a vehicle.
            AppSession.SignIn("bram", "Welkom02!");
            shown = Show();
            Assert.Contains("fullNameLabel: Bram Jansen", shown);
            Assert.Contains("unitConnectionStringLabel: -", shown);
        }
    }
}
