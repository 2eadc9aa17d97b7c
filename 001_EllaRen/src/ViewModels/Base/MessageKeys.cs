/*
 * Holds message names as string constants. Most use nameof, so each value equals its constant's
 * name, and renaming one changes its value. OpenNavigationPickerAction is the exception: it holds
 * "OpenNavigationPicker", without the Action suffix, so renaming it leaves the value unchanged.
 */
namespace EllaRen.ViewModels.Base
{
    public static class MessageKeys
    {
        #region Notification Keys

        public const string UpdateChatMessagesLastReceived = nameof(UpdateChatMessagesLastReceived);
        public const string ChatMessagesChanged = nameof(ChatMessagesChanged);
        public const string ChatMessagesAdded = nameof(ChatMessagesAdded);
        public const string NewUnreadChatMessages = nameof(NewUnreadChatMessages);

        public const string UserAccountChanged = nameof(UserAccountChanged);

        public const string OpenNavigationPickerAction = "OpenNavigationPicker";

        public const string CheckListItemLoaded = nameof(CheckListItemLoaded);

        #endregion Notification Keys
    }
}
