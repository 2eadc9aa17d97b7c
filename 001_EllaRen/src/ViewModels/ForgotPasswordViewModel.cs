/*
 * Asks the server to send a password reset email to the entered address, then returns to the
 * previous page with a toast naming that address.
 */
using MDTWeb.Handlers;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Constants = EllaRen.Resources.AppResources;

namespace EllaRen.ViewModels
{
    public class ForgotPasswordViewModel : Base.BaseViewModel
    {
        private readonly IUserAccountHandler userAccountHandler;

        private string emailAddress;

        public ForgotPasswordViewModel(IUserAccountHandler userAccountHandler)
        {
            this.userAccountHandler = userAccountHandler;

            SendForgotPasswordEmailCommand = new Command(async () => await SendForgotPasswordEmailAsync());
        }

        public string EmailAddress
        {
            get => emailAddress;
            set => SetPropertyAndNotifyChanged(ref emailAddress, value);
        }

        public ICommand SendForgotPasswordEmailCommand { get; }

        protected async Task SendForgotPasswordEmailAsync()
        {
            // A blank address or a request already running is ignored, which also turns away
            // double taps.
            if (string.IsNullOrWhiteSpace(emailAddress) || IsLoading) return;

            IsLoading = true;

            SolneTor.Rest.RestResponse<SolneTor.Rest.Empty> response = null;
            try
            {
                response = await userAccountHandler.ForgotPasswordAsync(App.MDTClient, emailAddress);
            }
            catch (Exception ex)
            {
                Logger.Error("Could not request forgot password", ex);
                ToastService.LongAlert(Constants.ExceptionDefault);
            }

            // Any response that comes back leads to the success path, since HasError is not
            // checked here; an exception leaves the page open after its own toast.
            if (response != null)
            {
                await NavigationService.PopAsync();
                ToastService.LongAlert(ForgotPasswordSendToastMessage());

                // The logged event carries the address that was entered.
                EventLogger?.LogEvent(nameof(SendForgotPasswordEmailAsync), "EmailAddress", emailAddress);
            }

            IsLoading = false;
        }

        public string ForgotPasswordSendToastMessage()
        {
            // Fills the localized format string with the address, formatted with the invariant
            // culture.
            return string.Format(CultureInfo.InvariantCulture, Constants.ForgotPasswordSuccessInfo, emailAddress);
        }
    }
}
