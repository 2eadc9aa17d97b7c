/*
 * Changes the signed-in user's password. The model is checked locally, then sent to the server,
 * whose validation results either close the page or are shown on the model.
 */
using EllaRen.Models;
using SolneTor.Rest;
using MDTWeb.Handlers;
using MDTWeb.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Constants = EllaRen.Resources.AppResources;

namespace EllaRen.ViewModels
{
    public class EditPasswordViewModel : Base.BaseViewModel
    {
        readonly IUserAccountHandler userAccountHandler;

        public EditPasswordViewModel(IUserAccountHandler userAccountHandler)
        {
            this.userAccountHandler = userAccountHandler;

            EditPasswordModel = new EditPasswordModel();
            ChangePasswordCommand = new Command(async () => await ChangePasswordAsync());
        }

        public EditPasswordModel EditPasswordModel { get; set; }

        public ICommand ChangePasswordCommand { get; }

        protected async Task ChangePasswordAsync()
        {
            // Set before validation and cleared at the end on every path, including a failed local
            // check.
            IsLoading = true;

            if (EditPasswordModel.Validate())
            {
                IEnumerable<MDTWeb.Models.PasswordValidationResult> validationResults = null;
                try
                {
                    validationResults = await userAccountHandler.ChangePasswordAsync(App.MDTClient, EditPasswordModel);
                }
                catch (Exception ex)
                {
                    Logger.Error("Could not change password", ex);
                    ToastService.LongAlert(Constants.ExceptionDefault);
                }

                // Null means the call threw and the toast was already shown; nothing else happens
                // then.
                if (validationResults != null)
                {
                    // An empty result list means the server accepted the change.
                    if (!validationResults.Any())
                    {
                        await NavigationService.PopAsync();
                        ToastService.LongAlert(Constants.PasswordChanged);
                    }
                    else
                    {
                        EditPasswordModel.SetValidationErrors(validationResults);
                    }

                    // Logged only when the server answered; IsValid is true when no results came
                    // back.
                    EventLogger?.LogEvent(nameof(ChangePasswordAsync), "IsValid", !validationResults.Any());
                }
            }

            IsLoading = false;
        }
    }
}
