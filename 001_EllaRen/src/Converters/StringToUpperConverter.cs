/*
 * Turns the value's text to upper case under the casing rules of the culture the binding passes; a
 * null value yields null. Conversion back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace EllaRen.Converters
{
    public class StringToUpperConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString().ToUpper(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
