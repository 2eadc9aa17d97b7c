/*
 * Chooses a menu row view by parsing the item's Tag as a MenuPageAction. Chat entries get the chat
 * messages template and all others get the basic one. The chosen template is then handed the list
 * container's binding context.
 */
using System;
using EllaRen.Models;
using EllaRen.ViewModels;
using Xamarin.Forms;

namespace EllaRen.Views.Templates.Menu
{
    public class MenuItemTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate basicMenuItemTemplate;
        private readonly DataTemplate chatMessagesMenuItemTemplate;

        public MenuItemTemplateSelector()
        {
            basicMenuItemTemplate = new DataTemplate(typeof(BasicMenuItemTemplate));
            chatMessagesMenuItemTemplate = new DataTemplate(typeof(ChatMessagesMenuItemTemplate));
        }

        protected override DataTemplate OnSelectTemplate(object obj, BindableObject container)
        {
            if (!(obj is IconMenuPageItem menuItem) || container == null)
            {
                return null;
            }

            // Enum.Parse throws if Tag is null or is not a member name, so every menu item's Tag
            // must name a MenuPageAction.
            var action = (MenuViewModel.MenuPageAction) Enum.Parse(typeof(MenuViewModel.MenuPageAction), menuItem.Tag);

            DataTemplate selectedTemplate = action == MenuViewModel.MenuPageAction.Chat
                ? chatMessagesMenuItemTemplate
                : basicMenuItemTemplate;

            // Because the templates are shared fields, each call overwrites this value with the
            // current container's binding context.
            selectedTemplate.SetValue(BaseListItemTemplate.ParentBindingContextProperty,
                                      container.BindingContext);

            return selectedTemplate;
        }
    }
}
