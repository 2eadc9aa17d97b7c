/*
 * Groups string constants for notification data: four key names and three action names. Senders
 * and readers must use exactly the same strings, since comparisons are case-sensitive.
 */
namespace EllaRen.Notifications
{
    public static class NotificationDataKeys
    {
        public const string ActionKey = "action";
        public const string UriKey = "uri";
        public const string MessageKey = "message";
        public const string MessageTypeKey = "messageType";

        public const string FetchAction = "fetch";
        public const string ChatAction = "chat";
        public const string CancelTripAction = "cancelTrip";
    }
}
