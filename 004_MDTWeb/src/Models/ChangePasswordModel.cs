/*
 * Pairs the old and new password that ChangePassword serializes as its JSON body; each setter
 * passes its backing field by ref to the inherited SetPropertyAndNotifyChanged.
 */
namespace MDTWeb.Models
{
    public class ChangePasswordModel : Bindable
    {
        private string oldPassword;
        public string OldPassword
        {
            get => oldPassword;
            set => SetPropertyAndNotifyChanged(ref oldPassword, value);
        }

        private string newPassword;
        public string NewPassword
        {
            get => newPassword;
            set => SetPropertyAndNotifyChanged(ref newPassword, value);
        }
    }
}
