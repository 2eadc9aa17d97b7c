/*
 * Maps a boolean to one of the two objects set on the converter: TrueValue only for a boxed true,
 * FalseValue for false, null or any non-bool value. Conversion back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace EllaRen.Converters
{
    public class BoolToObjectConverter : IValueConverter
    {
        public object TrueValue { get; set; }

        public object FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
