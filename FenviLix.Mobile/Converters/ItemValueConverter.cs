using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenviLix.Mobile.Converters
{
    public class ItemValueConverter : IValueConverter
    {
        /// <summary>
        /// True when the bound count is greater than the integer parameter (the step dots of a
        /// guide: dot N shows while the guide has more than N steps).
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int count && count > int.Parse(parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
