using System;
using System.Globalization;
using Xamarin.Forms;

namespace EllaRen.Converters
{
    public class ZeroToEmptyTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Zero reads as empty text, so EmptyStringToBoolConverter after it gives false for zero.
            return value is int i && i == 0 ? string.Empty : value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
