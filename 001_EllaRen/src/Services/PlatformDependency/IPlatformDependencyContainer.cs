/*
 * Declares one getter for each platform-specific service: maps, analytics, crash logging, toasts,
 * device settings, keyboard, notifications and app version. Callers reach each of these eight
 * services through this container; GetDeviceSettingsService returns an IAppSettingsService.
 */
using EllaRen.Services.AppSettings;
using EllaRen.Services.AppVersion;
using EllaRen.Services.Crashlytics;
using EllaRen.Services.FireBase;
using EllaRen.Services.Keyboard;
using EllaRen.Services.Maps;
using EllaRen.Services.Notifications;
using EllaRen.Services.Toast;

namespace EllaRen.Services.PlatformDependency
{
    public interface IPlatformDependencyContainer
    {
        IMapsService GetMapsService();

        IFirebaseAnalytics GetFirebaseAnalytics();

        ICrashlytics GetCrashlytics();

        IToastService GetToastService();

        IAppSettingsService GetDeviceSettingsService();

        IKeyboardService GetKeyboardService();

        INotificationService GetNotificationService();

        IAppVersionService GetAppVersionService();
    }
}
