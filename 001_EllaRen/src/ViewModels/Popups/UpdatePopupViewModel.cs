/*
 * Backs a popup that either opens the store page through AppVersionService or closes itself by
 * popping the top popup from the current main page's navigation stack.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using EllaRen.ViewModels.Base;
using EllaRen.Common;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using EllaRen.Services.AppVersion;
using EllaRen.Services.Settings;
using MDTWeb;

namespace EllaRen.ViewModels.Popups
{
    public class UpdatePopupViewModel : BaseViewModel
    {
        public ICommand DownloadCommand { get; }

        public ICommand DismissCommand { get; }

        public UpdatePopupViewModel()
        {
            DownloadCommand = new Command(async () => await DownloadAsync());
            DismissCommand = new Command(async () => await DismissAsync());
        }

        private async Task DownloadAsync()
        {
            await AppVersionService.OpenAppStorePage();
        }

        private async Task DismissAsync()
        {
            // Pops with animation from whatever page is currently the main page, not from a page
            // held by this view model.
            await Application.Current.MainPage.Navigation.PopPopupAsync(true);
        }

    }
}
