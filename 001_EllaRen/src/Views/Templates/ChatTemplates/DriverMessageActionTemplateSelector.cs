/*
 * Picks the chat template for an item by its runtime type, so driver response options and driver
 * responses render differently; the two template properties must be set before items are shown.
 */
using Xamarin.Forms;
using MDTWeb.Models.Chat;

namespace EllaRen.Views.Templates.ChatTemplates
{
    public class DriverMessageActionTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DriverResponseTemplate { get; set; }

        public DataTemplate DriverResponseOptionTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The option check runs first, so an item matching both types gets the option
            // template.
            if (item is DriverResponseOption)
            {
                return DriverResponseOptionTemplate;
            }
            else if (item is DriverResponse)
            {
                return DriverResponseTemplate;
            }
            // Items of neither type get no template.
            return null;
        }
    }
}
