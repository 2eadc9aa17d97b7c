using System;
using System.Globalization;
using EllaRen.Common;
using Xamarin.Forms;

namespace EllaRen.Converters
{
    public class FormatStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is the format, or a QuantityString whose one or plural form fits the
            // value.
            if (parameter is QuantityString quantityString && value is int quantity)
            {
                return quantityString.GetStringForQuantity(quantity);
            }
            return parameter == null ? value : string.Format(culture, parameter.ToString(), value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
