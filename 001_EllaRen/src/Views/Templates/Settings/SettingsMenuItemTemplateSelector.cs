using EllaRen.Models;
using Xamarin.Forms;

namespace EllaRen.Views.Templates.Settings
{
    public class SettingsMenuItemTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate basicItemTemple;
        private readonly DataTemplate navigableItemTemple;

        /// <summary>
        /// Templates are built once and reused, so every item gets one of the same two instances.
        /// </summary>
        public SettingsMenuItemTemplateSelector()
        {
            this.basicItemTemple = new DataTemplate(typeof(BasicSettingsItemTemplate));
            this.navigableItemTemple = new DataTemplate(typeof(NavigableSettingItemTemplate));
        }
        protected override DataTemplate OnSelectTemplate(object obj, BindableObject container)
        {
            if(!(obj is Models.MenuItem) || container == null)
            {
                return null;
            }
            // Action entries get the arrow layout; any other MenuItem gets the basic one.
            if (obj is ActionMenuItem)
            {
                return this.navigableItemTemple;
            }
            return this.basicItemTemple;
        }
    }
}
