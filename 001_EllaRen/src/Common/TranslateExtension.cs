using System;
using System.Globalization;
using EllaRen.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Common
{
    /// <summary>
    /// XAML's {common:Translate Key}: the AppResources string named by Text in AppResources'
    /// culture, put into StringFormat when one is given, then through Converter when one is given.
    /// An unknown key shows as the key itself.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public string StringFormat { get; set; }

        public IValueConverter Converter { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }

            string translation = AppResources.ResourceManager.GetString(Text, AppResources.Culture) ?? Text;
            if (StringFormat != null)
            {
                translation = string.Format(CultureInfo.CurrentCulture, StringFormat, translation);
            }

            return Converter == null ? translation : Converter.Convert(translation, typeof(string), null, CultureInfo.CurrentCulture);
        }
    }
}
