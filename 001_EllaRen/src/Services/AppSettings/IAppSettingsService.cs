/*
 * Declares checking whether notifications are enabled and opening the app settings at a chosen
 * page.
 */
namespace EllaRen.Services.AppSettings
    {
    public enum AppSetting
    {
        Overview,
        Notifications
    }

    public interface IAppSettingsService
    {
        bool AreNotificationsEnabled();

        void OpenAppSettings(AppSetting appSetting);
    }
}
