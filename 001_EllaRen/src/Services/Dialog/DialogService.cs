/*
 * Shows action sheets and alerts on the application's main page. Results come back as tasks: the
 * chosen button text for an action sheet, or accept/cancel as a boolean for an alert.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using EllaRen.Models;
using System.Linq;

namespace EllaRen.Services.Dialog
{
    public class DialogService : IDialogService 
    {
        #region private methods
        
        private Page GetCurrentPage() 
        {
            return Application.Current?.MainPage;
        }

        #endregion

        #region IDialogService

        public async Task<string> ShowActionSheetAsync(CustomActionSheetArguments arguments)
        {
            // Null arguments or a null button list yield null without showing anything.
            if (arguments?.Buttons == null) {
                return null;
            }

            return await GetCurrentPage().DisplayActionSheet(arguments.Title,
                arguments.Cancel, 
                arguments.Destruction, 
                arguments.Buttons.ToArray());
        }

        public Task<bool> DisplayAlertAsync(CustomAlertArguments arguments) 
        {
            var currentPage = GetCurrentPage();

            // With no main page, the alert resolves to false, the same result as tapping cancel.
            if (currentPage == null)
            {
                return Task.FromResult(false);
            }

            // Null arguments pass null for every title, message and button label.
            return currentPage.DisplayAlert(arguments?.Title, 
                arguments?.Message, 
                arguments?.Accept, 
                arguments?.Cancel);
        }

        #endregion
    }
}
