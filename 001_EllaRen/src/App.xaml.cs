/*
 * Sets up the application: it pulls shared services from ViewModelLocator into static properties,
 * creates one MDT web client on first use, and at start and resume chooses between the main page
 * and login based on the stored access token. Refreshed tokens from the client are saved to
 * settings on a background task. Payment changes update the active payment id, and an alert is
 * shown once a payment has an end time. UserAccount changes are broadcast through MessagingCenter,
 * except when logging off. On Android, a view model name given to the constructor is kept and
 * opened after OnStart finds a valid token.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using EllaRen.Common;
using EllaRen.Converters;
using EllaRen.Globalization;
using EllaRen.Models;
using EllaRen.Resources;
using EllaRen.Services.Device;
using EllaRen.Services.Dialog;
using EllaRen.Services.Navigation;
using EllaRen.Services.Settings;
using EllaRen.SQLite;
using EllaRen.ViewModels;
using SolneTor;
using SolneTor.Models;
using SolneTor.Rest.OAuth;
using MDTWeb.Handlers;
using MDTWeb.Models;
using MDTWeb.Service;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EllaRen
{
	public partial class App : Application
	{
		private static readonly ILogger Logger = ViewModelLocator.Resolve<ILogger>();
		public static ISettingsService AppSettings { get; set; } = ViewModelLocator.Resolve<ISettingsService>();

        public static INavigationService NavigationService { get; } = ViewModelLocator.Resolve<INavigationService>();

        private static IJalmetecRemoteDbConnection dbConnection { get; } = ViewModelLocator.Resolve<IJalmetecRemoteDbConnection>();

        private static IDeviceService deviceService { get; } = ViewModelLocator.Resolve<IDeviceService>();

        private static IUserAccountHandler accountHandler { get; } = ViewModelLocator.Resolve<IUserAccountHandler>();

        private static IPaymentHandler paymentHandler { get; } = ViewModelLocator.Resolve<IPaymentHandler>();

        private static IDialogService dialogService { get; } = ViewModelLocator.Resolve<IDialogService>();

        /// <summary>
        /// Static initializers run in textual order, so dbConnection above is already resolved
        /// here; moving this line above it would pass null to the storage.
        /// </summary>
        public static JalmetecRemoteStorage JalmetecRemoteStorage { get; } = new JalmetecRemoteStorage(dbConnection);

        private static IMDTWebClient mdtWebClient;
		/// <summary>
		/// Built anew on each access from the current base URL plus a fixed path; the API path ends
		/// in a slash, the token path does not.
		/// </summary>
		public static Uri MDTBaseUri => new Uri(BuildConfig.GetBaseUrl() + "/MDTWeb/api/");
		public static Uri MDTTokenUri => new Uri(BuildConfig.GetBaseUrl() + "/MDTWeb/token");
		public static IMDTWebClient MDTClient
		{
			get
			{
				// The first access builds the client from the device token and token model stored
				// at that moment. Later settings changes reach the client only through
				// UpdateDeviceToken or the setter.
				if (mdtWebClient == null)
				{
					HttpClientHandler httpClientHandler = null;
					MDTWebClient client = new MDTWebClient(MDTBaseUri, MDTTokenUri, AppSettings.DeviceToken, BuildConfig.ApiVersion, AppSettings.GetAccessTokenModel(), httpClientHandler)
					{
						Logger = Logger
					};
					// Subscribing here means every token the client reports is written back to
					// settings, so the next launch starts from the refreshed token.
					client.TokenChanged += Client_TokenChanged;

					client.UserAgent = GetUserAgent();
					mdtWebClient = client;
				}
				return mdtWebClient;
			}
			set => mdtWebClient = value;
		}
		private static void Client_TokenChanged(object sender, EventArgs e)
		{
			TokenChangedEventArgs args = e as TokenChangedEventArgs;
			// Fire-and-forget: the handler returns before the save finishes.
			Task.Run(async () =>
			{
				await AppSettings.SetAccessTokenModelAsync(new AccessTokenModel()
				{
					AccessToken = args.AccessToken,
					RefreshToken = args.RefreshToken,
					ExpiresIn = args.ExpiresIn,
					TokenType = args.TokenType,
				}).ConfigureAwait(true);
			}).ConfigureAwait(true);
		}
		/// <summary>
		/// Updates the client and settings together so both hold the same token; calling this also
		/// creates the client if it does not exist yet.
		/// </summary>
		public static void UpdateDeviceToken(string fcmToken)
		{
			MDTClient.DeviceToken = fcmToken;
			AppSettings.DeviceToken = fcmToken;
		}
		public static double ServerSyncDiff
		{
			get
			{
				double diff = 0;
				// Returns 0 until the client has recorded a server date. Otherwise a positive
				// value means the device clock is ahead, e.g. device 12:00:10 UTC and server
				// 12:00:00 give 10.
				if (MDTClient.ServerDate != default(DateTime))
				{
					diff = (DateTime.UtcNow - MDTClient.ServerDate).TotalSeconds;
				}
				return diff;
			}
		}
		private static UserAccount userAccount;
		public static UserAccount UserAccount
		{
			get => userAccount;
			set
			{
				// Evaluated before assignment, because afterwards the old value is gone. Setting a
				// non-null account to null changes the field silently, and assigning an equal
				// value does nothing.
				bool loggedOff = userAccount != null && value == null;
				if (userAccount != value)
				{
					userAccount = value;
					// Current is null before an Application exists, so no message can be sent
					// then.
					if (Current != null && !loggedOff)
					{
						MessagingCenter.Send(Current, ViewModels.Base.MessageKeys.UserAccountChanged, userAccount);
					}
				}
			}
		}

		public App()
		{
			InitLocalizedResources();
			InitializeComponent();
            // The handler is static like the payment handler, so a new App replaces the earlier
            // subscription instead of adding one.
            paymentHandler.PaymentChanged -= PaymentHandler_PaymentChanged;
            paymentHandler.PaymentChanged += PaymentHandler_PaymentChanged;
		}

        private static void PaymentHandler_PaymentChanged(object sender, MDTWeb.Handlers.PaymentChangedEventArgs args)
        {
            Logger.Info($"PaymentChanged paymentId {args.Payment?.Id}, paymentEntryId {args.Payment?.PaymentEntryId}, paymentAttemptId {args.Payment?.PaymentAttemptId}, status {args.Payment?.OrderStatus}, state {args.Payment?.State}");

            // A null payment, or one without an end time, is treated as still active (its id, or
            // null). An ended payment clears the id, and Canceled true gives the cancel message
            // while null or false gives success.
            if (args.Payment == null || !args.Payment.EndTime.HasValue)
            {
                AppSettings.ActivePaymentId = args.Payment?.Id;
            }
            else
            {
                AppSettings.ActivePaymentId = null;
                string message = args.Payment.Canceled.GetValueOrDefault() ? AppResources.PaymentCanceled : AppResources.PaymentSuccessful;
                // Marshals the alert to the main thread whatever thread raised the event.
                deviceService.BeginInvokeOnMainThread(async () =>
                {
                    await dialogService.DisplayAlertAsync(new CustomAlertArguments(AppResources.MyPOSPayment,message, AppResources.OK));
                });
            }
        }

        public static void RedirectToPage(string viewModelName)
        {
            Logger.Debug("RedirectToPage viewModelName " + viewModelName);
            if (!string.IsNullOrEmpty(viewModelName))
            {
                // Names are matched against nameof values; unknown names are ignored. Chat and
                // Trips open as details of MainPage, and QRPayment is navigated to directly.
                switch (viewModelName)
                {
                    case nameof(ChatViewModel):
                        NavigationService.NavigateToDetailView<ChatViewModel, MainPageViewModel>();
                        break;
                    case nameof(TripsViewModel):
                        NavigationService.NavigateToDetailView<TripsViewModel, MainPageViewModel>();
                        break;
                    case nameof(QRPaymentViewModel):
                        NavigationService.NavigateTo<QRPaymentViewModel>();
                        break;
                    default:
                        break;
                }
            }
        }
        readonly string androidRedirect;
        /// <summary>
        /// Chains to the parameterless constructor first so resources and the payment subscription
        /// are set up. The name is kept only on Android and read in OnStart.
        /// </summary>
        public App(string viewModelName) : this()
        {
            if (deviceService.RuntimePlatform == Xamarin.Forms.Device.Android)
                androidRedirect = viewModelName;
        }

        private static UserAgent GetUserAgent()
		{
			return new UserAgent()
			{
				AppName = "EllaRen",
				AppVersion = AppInfo.VersionString,
				Platform = DeviceInfo.Platform.ToString(),
				OSVersion = DeviceInfo.Version.ToString()
			};
		}

		protected override void OnStart()
		{
			Logger.Debug("OnStart start");
			base.OnStart();

			if (VersionTracking.IsFirstLaunchEver)
			{
				// Force login when app is installed
				AppSettings.ClearAccessToken();
			}

			if (AppSettings.GetAccessTokenModel().IsValid())
			{
				// Logged in
				NavigationService.NavigateTo<MainPageViewModel>();
				// The account loads in the background, so the redirect below runs without waiting
				// for it.
				LoadUserAccount();
                if (!string.IsNullOrWhiteSpace(androidRedirect))
                {
                    RedirectToPage(androidRedirect);
                }
            }
			else
			{
				// Clearing an invalid token ensures later checks and the client see no token.
				AppSettings.ClearAccessToken();
				NavigationService.NavigateTo<LoginViewModel>();
			}

			Logger.Debug("OnStart end");
		}

		protected override void OnResume()
		{
			Logger.Debug("OnResume");
			if (AppSettings.GetAccessTokenModel().IsValid())
			{
				LoadUserAccount();
			}
			else
			{
				// Resuming with an expired or missing token ends the session instead of keeping
				// the user on the current page.
				LogOff();
			}
		}

		private void LoadUserAccount()
		{
			// Runs off the main thread, so the UserAccount setter and its MessagingCenter message
			// also run there. On failure the error is logged and the account stays unchanged.
			Task.Run(async () =>
			{
				try
				{
					UserAccount = await accountHandler.GetUserAccountAsync(MDTClient);
				}
				catch (Exception ex)
				{
					Logger.Error("Could not retrieve user", ex);
				}
			});
		}

		public static void LogOff()
		{
			// Not awaited: the access token is cleared right after, while unregistering may still
			// be running.
			Task.Run(async () =>
			{
				await UnregisterDevice();
			});

			AppSettings.ClearAccessToken();
			UserAccount = null;

			// The back stack is removed after reaching login so the user cannot navigate back into
			// the signed-in pages.
			deviceService.BeginInvokeOnMainThread(() =>
			{
				NavigationService.NavigateTo<LoginViewModel>();
				NavigationService.RemoveBackStack();
			});
		}

		public static async Task UnregisterDevice()
		{
			try
			{
				await MDTClient.UnregisterDevice(AppSettings.DeviceToken);
			}
			catch (Exception ex)
			{
				Logger.Error("Could not unregister device", ex);
			}
		}

		private static void InitLocalizedResources()
		{
			// Called before InitializeComponent, so the culture is set before any XAML resources
			// are loaded.
			var ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
			AppResources.Culture = ci;
			DependencyService.Get<ILocalize>().SetLocale(ci); // set the Thread for locale-aware methods
		}
    }
}
