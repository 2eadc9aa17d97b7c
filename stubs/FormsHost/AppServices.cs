// Stands in for the EllaRen Android head's platform services, which the app takes from
// DependencyService: locale, toasts, maps, notifications, the app's system settings, analytics
// and crash logging, the store page, and the keyboard (002's own KeyboardService, on the Android
// stand-in's current activity). Also ties the phone's main thread, network state and popups to
// the Xamarin.Essentials and Rg.Plugins.Popup stand-ins.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EllaRen;
using EllaRen.Globalization;
using EllaRen.Services.AppSettings;
using EllaRen.Services.AppVersion;
using EllaRen.Services.Crashlytics;
using EllaRen.Services.FireBase;
using EllaRen.Services.Keyboard;
using EllaRen.Services.Maps;
using EllaRen.Services.Notifications;
using EllaRen.Services.Toast;
using EllaRen.ViewModels;
using SolneTor;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FormsHost
{
    public sealed partial class Host
    {
        /// <summary>The stand-in phone's package name for the app (the Android head's namespace).</summary>
        public const string AppPackageName = "ellaren.droid";

        /// <summary>The one host of the process, for the services DependencyService builds.</summary>
        internal static Host Current { get; private set; }

        partial void RegisterPlatformServices()
        {
            Current = this;
            MainThread.Invoke(Xamarin.Essentials.MainThread.SetMainThread);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = new Android.App.Activity();
            DependencyService.Register<ILocalize, HostLocalize>();
            DependencyService.Register<IToastService, HostToastService>();
            DependencyService.Register<IMapsService, HostMapsService>();
            DependencyService.Register<INotificationService, HostNotificationService>();
            DependencyService.Register<IAppSettingsService, HostAppSettingsService>();
            DependencyService.Register<IFirebaseAnalytics, HostFirebaseAnalytics>();
            DependencyService.Register<ICrashlytics, HostCrashlytics>();
            DependencyService.Register<IAppVersionService, HostAppVersionService>();
            DependencyService.Register<IKeyboardService, EllaRen.Droid.Dependencies.KeyboardService>();
        }

        partial void SetConnectivity(bool online) =>
            Connectivity.SetNetworkAccess(online ? NetworkAccess.Internet : NetworkAccess.None);

        partial void IsPopupPage(Page page, ref bool popup) => popup = page is Rg.Plugins.Popup.Pages.PopupPage;

        partial void DescribeKeyboard(ref string line)
        {
            var mode = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity?.Window.Attributes.SoftInputMode ?? 0;
            if (mode != 0) line = $"keyboard: {(mode == Android.Views.SoftInput.AdjustResize ? "resize" : "pan")}";
        }

        /// <summary>
        /// The Android head's CustomCollectionView renderer: once scrolled to an item it reports the
        /// last row on screen, that item, counting group headers as rows.
        /// </summary>
        static partial void RenderAppView(VisualElement element)
        {
            if (!(element is EllaRen.Views.Custom.CustomCollectionView list)) return;
            list.ScrollToRequested += (sender, e) =>
            {
                int row = -1;
                foreach (var entry in list.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
                {
                    var items = list.IsGrouped ? ((System.Collections.IEnumerable)entry).Cast<object>() : new[] { entry };
                    if (list.IsGrouped) row++;
                    foreach (var item in items)
                    {
                        row++;
                        if (Equals(item, e.Item)) { list.ScrollWithGroups(row); return; }
                    }
                }
            };
        }
    }

    /// <summary>The phone's language: the culture the process runs in.</summary>
    sealed class HostLocalize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo() => CultureInfo.CurrentUICulture;

        public void SetLocale(CultureInfo ci)
        {
            CultureInfo.DefaultThreadCurrentCulture = ci;
            CultureInfo.DefaultThreadCurrentUICulture = ci;
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
    }

    sealed class HostToastService : IToastService
    {
        /// <summary>
        /// Long and short alerts write the same line. An Android toast differs only in how long it
        /// stays on screen, so the two cannot be told apart here.
        /// </summary>
        public void LongAlert(string message) => Host.Current.WriteLine($"toast: {message}");

        public void ShortAlert(string message) => Host.Current.WriteLine($"toast: {message}");
    }

    /// <summary>Opens the preferred navigation app (the system's map chooser without one) on an address or coordinates.</summary>
    sealed class HostMapsService : IMapsService
    {
        static NavigationUriScheme Scheme(NavigationSoftware? software)
        {
            switch (software)
            {
                case NavigationSoftware.Google:
                    return new NavigationUriScheme("google.navigation:q={0}") { PackageName = "com.google.android.apps.maps" };
                case NavigationSoftware.Waze:
                    return new NavigationUriScheme("https://waze.com/ul?q={0}&navigate=yes", "https://waze.com/ul?ll={0}&navigate=yes") { PackageName = "com.waze" };
                case NavigationSoftware.Apple:
                    return new NavigationUriScheme("https://maps.apple.com/?daddr={0}");
                default:
                    return new NavigationUriScheme("geo:0,0?q={0}");
            }
        }

        public Task OpenMapsAsync(string addressQuery, bool useCoordinates, out Uri uri)
        {
            var scheme = Scheme(App.AppSettings.PreferredNavigationSoftware);
            var format = useCoordinates ? scheme.GetCoordinatesUri() : scheme.GetAddressUri();
            uri = new Uri(string.Format(CultureInfo.InvariantCulture, format, Uri.EscapeDataString(addressQuery ?? "")));
            Host.Current.WriteLine($"open {uri}");
            return Task.CompletedTask;
        }
    }

    sealed class HostNotificationService : INotificationService
    {
        public void ClearNotifications(string notificationActionKey, string notificationUriKey = null) =>
            Host.Current.WriteLine($"notifications cleared: {notificationActionKey}{(notificationUriKey == null ? "" : " " + notificationUriKey)}");
    }

    sealed class HostAppSettingsService : IAppSettingsService
    {
        /// <summary>
        /// The answer comes from the host's flag, which the `notifications off|on` command sets,
        /// not from any system notification setting.
        /// </summary>
        public bool AreNotificationsEnabled() => Host.Current.NotificationsEnabled;

        public void OpenAppSettings(AppSetting appSetting) =>
            Host.Current.WriteLine($"open settings: {(appSetting == AppSetting.Notifications ? "notifications" : "app details")} of {Host.AppPackageName}");
    }

    sealed class HostFirebaseAnalytics : IFirebaseAnalytics
    {
        static ILogger Logger => ViewModelLocator.Resolve<ILogger>();

        public void LogEvent(string eventId) => Logger.Debug($"event {eventId}", "Analytics");

        public void LogEvent(string eventId, string key, object value) => Logger.Debug($"event {eventId} {key}={value}", "Analytics");

        public void LogEvent(string eventId, IDictionary<string, object> parameters) =>
            Logger.Debug($"event {eventId} {string.Join(" ", (parameters ?? new Dictionary<string, object>()).Select(p => $"{p.Key}={p.Value}"))}", "Analytics");

        public void SetUserId(string userId) => Logger.Debug($"user id {userId}", "Analytics");
    }

    sealed class HostCrashlytics : ICrashlytics
    {
        public void LogException(Exception ex) => ViewModelLocator.Resolve<ILogger>().Error("non-fatal exception", ex, "Crashlytics");
    }

    /// <summary>The app's version check with the phone's store page.</summary>
    sealed class HostAppVersionService : AppVersionService
    {
        public override Task OpenAppStorePage()
        {
            // The store page's address is written out instead of the store being opened.
            Host.Current.WriteLine($"open https://play.google.com/store/apps/details?id={Host.AppPackageName}");
            return Task.CompletedTask;
        }
    }
}
