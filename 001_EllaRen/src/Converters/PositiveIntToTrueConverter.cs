/*
 * Gives true only for a boxed int above zero; zero, negatives, null and other numeric types such
 * as long or double give false. Conversion back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace EllaRen.Converters
{
    public class PositiveIntToTrueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int i && i > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
