using System;
using System.Globalization;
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
            if (date.Date == DateTime.Today)
            {
                return "Today";
            }
            if (date.Date == DateTime.Today.AddDays(-1))
            {
                return "Yesterday";
            }
            return date.ToString("D", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
