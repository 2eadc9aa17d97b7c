/*
 * Labels a date for display: today and yesterday get their localized words, other dates the
 * culture's long date pattern, and non-DateTime values pass through unchanged.
 */
using System;
using System.Globalization;
using EllaRen.Resources;
using Xamarin.Forms;

namespace EllaRen.Converters
{
    public class ToFriendlyDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
            {
                return value;
            }
            // Time of day is dropped before comparing with the device's local today, so a value at
            // 23:59 the day before reads as Yesterday.
            if (date.Date == DateTime.Today)
            {
                return AppResources.Today;
            }
            if (date.Date == DateTime.Today.AddDays(-1))
            {
                return AppResources.Yesterday;
            }
            return date.ToString("D", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
