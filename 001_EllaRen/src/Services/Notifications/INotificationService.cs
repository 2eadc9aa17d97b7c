/*
 * Declares clearing notifications by action key, with an optional uri key that defaults to null.
 */
namespace EllaRen.Services.Notifications
{
    public interface INotificationService
    {
        void ClearNotifications(string notificationActionKey, string notificationUriKey=null);
    }
}
