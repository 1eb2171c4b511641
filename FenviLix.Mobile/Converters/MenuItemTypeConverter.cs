/*
 * Turns a bound value into display text; for an enum value that is the member name.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenviLix.Mobile.Converters
{
    public class MenuItemTypeConverter : IValueConverter
    {
        /// <summary>
        /// Gives the MenuItemType name as text.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value yields null rather than an empty string.
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
