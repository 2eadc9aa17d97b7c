// Stands in for Rg.Plugins.Popup's NavigationExtension: PushPopupAsync/PopPopupAsync on
// INavigation. A popup is shown over the current page as a modal page on the navigation's modal
// stack, so the host shows it as the top modal.
using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return sender.PushModalAsync(page, animate);
        }

        /// <summary>
        /// Closes the popup on top; throws when no popup is shown.
        /// </summary>
        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            if (!(sender.ModalStack.LastOrDefault() is PopupPage))
            {
                throw new IndexOutOfRangeException("No Page in PopupStack");
            }

            return sender.PopModalAsync(animate);
        }
    }
}
