using System;
using System.Globalization;
using Xamarin.Forms;

namespace EllaRen.Converters
{
    public class ResourceToThemedResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A dark theme uses the resource of the same name with a "_dark" suffix.
            return Application.Current?.RequestedTheme == OSAppTheme.Dark ? $"{value}_dark" : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
