using System;
using System.Linq;
using System.Threading.Tasks;
using EllaRen.Helpers;
using EllaRen.Models;
using EllaRen.Resources;
using EllaRen.Services.Dialog;
using EllaRen.Services.Maps;
using EllaRen.Services.Settings;

namespace EllaRen.Common
{
    /// <summary>
    /// Trip navigation: the driver picks one of the trip's addresses (and a navigation app when
    /// none is chosen yet), then the maps service opens it.
    /// </summary>
    public class NavigationPickerActions
    {
        private readonly IMapsService mapsService;
        private readonly IDialogService dialogService;
        private readonly ISettingsService settingsService;

        public NavigationPickerActions(IMapsService mapsService, IDialogService dialogService, ISettingsService settingsService)
        {
            this.mapsService = mapsService;
            this.dialogService = dialogService;
            this.settingsService = settingsService;
        }

        /// <summary>
        /// Returns the URI opened, or null when the driver cancels a picker. A single address is
        /// taken without asking. The address's coordinates are used when it has them.
        /// </summary>
        public async Task<Uri> ShowAsync(params NavigableAddress[] addresses)
        {
            var address = addresses.Length == 1 ? addresses[0] : await PickAddressAsync(addresses);
            if (address == null)
            {
                return null;
            }

            if (!settingsService.PreferredNavigationSoftware.HasValue)
            {
                var software = await PickNavigationSoftwareAsync();
                if (!software.HasValue)
                {
                    return null;
                }
                settingsService.PreferredNavigationSoftware = software;
            }

            var useCoordinates = address.HasCoordinates;
            await mapsService.OpenMapsAsync(useCoordinates ? address.Coordinates : address.Address, useCoordinates, out Uri uri);
            return uri;
        }

        private async Task<NavigableAddress> PickAddressAsync(NavigableAddress[] addresses)
        {
            var choice = await dialogService.ShowActionSheetAsync(new CustomActionSheetArguments
            {
                Cancel = AppResources.Cancel,
                Buttons = addresses.Select(it => it.Address).ToList()
            });

            return addresses.FirstOrDefault(it => it.Address == choice);
        }

        private async Task<NavigationSoftware?> PickNavigationSoftwareAsync()
        {
            var choice = await dialogService.ShowActionSheetAsync(new CustomActionSheetArguments
            {
                Title = AppResources.PreferredNavigationSettingTitle,
                Cancel = AppResources.Cancel,
                Buttons = MapsHelper.NavigationSoftwareOptions.Values.ToList()
            });

            return MapsHelper.NavigationSoftwareFromString(choice);
        }
    }
}
