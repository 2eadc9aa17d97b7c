/*
 * Builds the About screen's menu: a version entry whose title joins a resource label with the
 * current app version, and a privacy entry that opens a browser. Taps arrive through
 * ItemTappedCommand, which acts only on entries that carry an action.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using EllaRen.Models;
using EllaRen.Resources;
using EllaRen.ViewModels.Base;
using Xamarin.Forms;
using MenuItem = EllaRen.Models.MenuItem;

namespace EllaRen.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        #region Constructors

        public AboutViewModel()
        {
            MenuItems = new ObservableCollection<MenuItem>(new[]
            {
                new MenuItem {Tag = MenuAction.VersionInfo.ToString(), Title = $"{AppResources.AppVersion} {AppVersionService.CurrentVersion}",  AutomationId = nameof(MenuAction.VersionInfo)},
                new ActionMenuItem {
                    Tag = MenuAction.PrivacyStatement.ToString(),
                    Title = AppResources.PrivacyStatement,
                    Action = async () => await NavigationService.OpenBrowserAsync(new Uri(AppResources.PrivacyStatementUrl)),
                    AutomationId = nameof(MenuAction.PrivacyStatement)
                },
            });

            // Plain MenuItem entries, such as the version line, do nothing when tapped;
            // ActionMenuItem actions are handed to Task.Run, off the calling thread.
            ItemTappedCommand = new Command<MenuItem>((item) =>
            {
                if (item is ActionMenuItem actionMenuItem)
                {
                    Task.Run(actionMenuItem.Action);
                }
            });
        }

        #endregion

        /// <summary>
        /// Supplies the names that become each entry's Tag and AutomationId.
        /// </summary>
        public enum MenuAction
        {
            VersionInfo,
            PrivacyStatement
        }
        #region Properties

        /// <summary>
        /// Gets the item tapped command.
        /// </summary>
        /// <value>The item tapped command.</value>
        public ICommand ItemTappedCommand { get; }

        /// <summary>
        /// Gets the menu items.
        /// </summary>
        /// <value>The menu items.</value>
        public ObservableCollection<MenuItem> MenuItems { get; }

        #endregion
    }
}
