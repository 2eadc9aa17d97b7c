/*
 * Picks a list cell layout for each settings menu entry: ActionMenuItem entries get the navigable
 * cell, other menu items get the basic cell.
 */
using EllaRen.Models;
using Xamarin.Forms;

namespace EllaRen.Views.Templates.Settings
{
    public class SettingsMenuItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Both templates are built once in the constructor and reused for every item.
        /// </summary>
        private readonly DataTemplate basicItemTemplate;
        private readonly DataTemplate navigableItemTemplate;

        public SettingsMenuItemTemplateSelector()
        {
            this.basicItemTemplate = new DataTemplate(typeof(BasicSettingsItemTemplate));
            this.navigableItemTemplate = new DataTemplate(typeof(NavigableSettingItemTemplate));
        }
        protected override DataTemplate OnSelectTemplate(object obj, BindableObject container)
        {
            // Anything that is not a MenuItem, or a call without a container, gets no template.
            if(!(obj is Models.MenuItem) || container == null)
            {
                return null;
            }
            if (obj is ActionMenuItem)
            {
                return this.navigableItemTemplate;
            }
            return this.basicItemTemplate;
        }
    }
}
