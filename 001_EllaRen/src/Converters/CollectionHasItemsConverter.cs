/*
 * Tells whether a bound collection has at least one item by asking a fresh enumerator for its
 * first element; null gives false, and a non-empty string counts as having items.
 */
using System;
using System.Globalization;
using System.Collections;
using Xamarin.Forms;

namespace EllaRen.Converters
{
    public class CollectionHasItemsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable items && items.GetEnumerator().MoveNext();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
