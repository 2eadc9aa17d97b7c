using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace EllaRen.Converters
{
    /// <summary>
    /// Chains its converters: each converts what the one before it returned, all with the same
    /// parameter.
    /// </summary>
    public class ValueConverterCollection : List<IValueConverter>, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (var converter in this)
            {
                value = converter.Convert(value, targetType, parameter, culture);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
