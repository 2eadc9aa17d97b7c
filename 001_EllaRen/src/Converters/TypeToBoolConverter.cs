/*
 * Gives true when the value's runtime type has exactly the full name in TypeToCompare, such as
 * "System.String"; subclasses never match, and null gives false unless TypeToCompare is null too.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace EllaRen.Converters
{
    public class TypeToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Full name of the type the value is compared against.
        /// </summary>
        public string TypeToCompare { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.GetType().FullName == TypeToCompare;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
