using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace FenviLix.Mobile.Converters
{
    public class DataSourceEmptyConverter : IValueConverter
    {
        /// <summary>
        /// True for a null or empty collection, so an "empty" message can be shown.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is IEnumerable items) || !items.GetEnumerator().MoveNext();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
