/*
 * Hands out the platform's own implementations of the maps, analytics, crash reporting, toast,
 * device settings, keyboard, notification and app version services. Every method is a single call
 * to Xamarin.Forms DependencyService.Get, so each result is whatever the platform project
 * registered for that interface; nothing here creates or caches an instance itself.
 */
using EllaRen.Services.AppSettings;
using EllaRen.Services.AppVersion;
using EllaRen.Services.Crashlytics;
using EllaRen.Services.FireBase;
using EllaRen.Services.Keyboard;
using EllaRen.Services.Maps;
using EllaRen.Services.Notifications;
using EllaRen.Services.Toast;
using Xamarin.Forms;

namespace EllaRen.Services.PlatformDependency
{
    /// <summary>
    /// Hands on the implementations the platform registered with DependencyService.
    /// </summary>
    public class PlatformDependencyContainer : IPlatformDependencyContainer
    {
        public IMapsService GetMapsService() => DependencyService.Get<IMapsService>();

        public IFirebaseAnalytics GetFirebaseAnalytics() => DependencyService.Get<IFirebaseAnalytics>();

        public ICrashlytics GetCrashlytics() => DependencyService.Get<ICrashlytics>();

        public IToastService GetToastService() => DependencyService.Get<IToastService>();

        /// <summary>
        /// Resolves the IAppSettingsService registration; this is the one method whose name does
        /// not follow its interface's name.
        /// </summary>
        public IAppSettingsService GetDeviceSettingsService() => DependencyService.Get<IAppSettingsService>();

        public IKeyboardService GetKeyboardService() => DependencyService.Get<IKeyboardService>();

        public INotificationService GetNotificationService() => DependencyService.Get<INotificationService>();

        public IAppVersionService GetAppVersionService() => DependencyService.Get<IAppVersionService>();
    }
}
