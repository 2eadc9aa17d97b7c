/*
 * Drives the sign-in screen: it keeps the user name and password, and enables login only when both
 * are filled and no request is running. A login first saves the user name, then requests an access
 * token. On success it registers the device, and only when both steps succeed does it open the
 * main page and clear the back stack. A bad-credentials reply shows an alert, and any other
 * failure shows a short toast. A failed device registration clears the saved access token and
 * shows its own alert.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using SolneTor.Models;
using SolneTor.Rest;
using Xamarin.Forms;
using EllaRen.Services.Dialog;
using EllaRen.Services.Settings;
using EllaRen.ViewModels;
using EllaRen.ViewModels.Base;
using EllaRen.Models;
using EllaRen.Resources;
using EllaRen;

namespace EllaRen.ViewModels
{
	public class LoginViewModel : BaseViewModel
	{
		readonly IDialogService _dialogService;
		readonly ISettingsService _settingsService;

		public string VersionInfo { get; set; }

		private string _username;
		public string Username
		{
			get => _username;
			// Setting the user name also raises a change for LoginEnabled, so the button state
			// follows the text as it is typed.
			set => SetPropertyAndNotifyChangedProperties(ref _username, value, nameof(Username), nameof(LoginEnabled));
		}

		private string _password;
		public string Password
		{
			get => _password;
			set => SetPropertyAndNotifyChangedProperties(ref _password, value, nameof(Password), nameof(LoginEnabled));
		}

		/// <summary>
		/// Hides the base property so that every change to the loading state also refreshes
		/// LoginEnabled. Without this, the button would stay disabled or enabled regardless of a
		/// running request.
		/// </summary>
		public new bool IsLoading
		{
			get => base.IsLoading;
			set { base.IsLoading = value; NotifyPropertyChanged(nameof(LoginEnabled)); }
		}

		/// <summary>
		/// Whitespace-only input counts as empty, so "   " for either field keeps login disabled.
		/// </summary>
		public bool LoginEnabled => !string.IsNullOrWhiteSpace(Username)
									&& !string.IsNullOrWhiteSpace(Password)
									&& !IsLoading;

		public ICommand LoginCommand { get; }

		public ICommand ForgotPasswordCommand { get; }

		public const string LoginAlert = nameof(LoginAlert);

		public LoginViewModel(IDialogService dialogService, ISettingsService settingsService)
		{
			_dialogService = dialogService;
			_settingsService = settingsService;

			// Loads the last user name in the background; a name the user has already typed
			// before this finishes is kept.
			Task.Run(async () =>
			{
				var lastUsedUserName = await settingsService.GetLastUsedUserNameAsync();
				if (string.IsNullOrEmpty(Username)) Username = lastUsedUserName;
			});

			LoginCommand = new Command(async () => await LoginAsync());
			ForgotPasswordCommand = new Command(ForgotPassword);

			SetVersionInfo();
			Logger.Debug("LoginViewModel loaded");
		}

		void SetVersionInfo()
		{
			var serverVersion = null as string;
			// VersionInfo is the version label and the current version joined by a space. A server
			// version, when set, is appended after " - ".
			var mobileVersion = string.Format("{0} {1}", AppResources.AppVersion, AppVersionService.CurrentVersion);

			VersionInfo = serverVersion == null ? mobileVersion : $"{mobileVersion} - {serverVersion}";
		}

		protected async Task LoginAsync()
		{
			IsLoading = true;

			var eventParams = new Dictionary<string, object>();
			// The user name is saved before the token request, so it is remembered even when the
			// login fails.
			await SaveLastUsedUserName();
			var loggedIn = await TryLoginAsync();

			eventParams.Add("Username", Username);
			eventParams.Add("LoggedIn", loggedIn);

			if (loggedIn)
			{
				// Resets the chat timestamp to its minimum after each successful login.
				_settingsService.LastTimeChatMessagesReceived = DateTime.MinValue;
				var deviceRegistered = await TryRegisterDeviceAsync();
				eventParams.Add("RegisterDevice", deviceRegistered);

				// When device registration fails, the view stays on the login page.
				// HandleRegisterDeviceFailed has already cleared the token and raised the alert.
				if (deviceRegistered)
				{
					NavigateToMainPage();
				}
			}

			// Loading is cleared on every path, including after navigation. The logged event
			// carries Username and LoggedIn, plus RegisterDevice only when the login succeeded.
			IsLoading = false;
			EventLogger?.LogEvent("LoginAsync", eventParams);
		}

		protected async Task<bool> TryRegisterDeviceAsync()
		{
			RestResponse<string> response = null;
			try
			{
				response = await App.MDTClient.RegisterDevice();
			}
			catch (Exception e)
			{
				Logger.Error("Could not register device", e);
			}

			// A thrown exception leaves response null, so it falls through to the same failure
			// handling as an error response.
			if (response != null && !response.HasError)
			{
				UpdateUserId(response);

				return true;
			}

			HandleRegisterDeviceFailed();

			return false;
		}

		private void UpdateUserId(RestResponse<string> response)
		{
			string userId = response.Content;

			// An empty or null content from registration leaves the event logger's user id
			// untouched.
			if (!string.IsNullOrEmpty(userId))
			{
				EventLogger?.SetUserId(userId);
			}
		}

		void HandleRegisterDeviceFailed()
		{
			_settingsService.ClearAccessToken();
			var args = FailedRegisterDeviceAlertArgs();
			// The alert is started without being awaited, so TryRegisterDeviceAsync returns false
			// without waiting for the user to dismiss it.
			_dialogService.DisplayAlertAsync(args);
		}

		async Task<bool> TryLoginAsync()
		{
			RestResponse<AccessTokenModel> login = null;
			try
			{
				login = await App.MDTClient.NewAccessTokenRequest(App.MDTTokenUri, Username, Password);
			}
			catch (Exception e)
			{
				Logger.Error("Could not request token", e);
			}

			if (login != null && !login.HasError) return true;

			// Only an error message containing "invalid_grant" is treated as wrong credentials.
			// Exceptions, null responses and other errors all get the generic toast.
			if (login?.ErrorMessage != null && login.ErrorMessage.Contains("invalid_grant"))
			{
				var args = FailedLoginAlertArgs();
				await _dialogService.DisplayAlertAsync(args);
			}
			else
			{
				ToastService.ShortAlert(AppResources.ExceptionDefault);
			}

			return false;
		}

		Task SaveLastUsedUserName()
		{
			return _settingsService.SetLastUsedUserNameAsync(Username);
		}

		public static CustomAlertArguments FailedRegisterDeviceAlertArgs()
		{
			return new CustomAlertArguments(AppResources.LogonMessageTitle,
				AppResources.ExceptionDeviceToken,
				AppResources.OK);
		}

		public static CustomAlertArguments FailedLoginAlertArgs()
		{
			return new CustomAlertArguments(AppResources.LogonMessageTitle,
				AppResources.ExceptionInvalidCredentials,
				AppResources.OK);
		}

		void ForgotPassword()
		{
			// Navigation is blocked while a login is running, but the tap is logged either way.
			if (!IsLoading)
				NavigationService.NavigateTo<ForgotPasswordViewModel>();

			EventLogger?.LogEvent("ForgotPassword");
		}

		void NavigateToMainPage()
		{
			NavigationService.NavigateTo<MainPageViewModel>();
			// Removing the back stack keeps the user from navigating back to the login page.
			NavigationService.RemoveBackStack();
		}
	}
}
