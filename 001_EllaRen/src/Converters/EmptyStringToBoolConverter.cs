/*
 * Gives true when the value's text is non-empty: null and values whose ToString is empty give
 * false, while whitespace counts as text. Conversion back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace EllaRen.Converters
{
    public class EmptyStringToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
