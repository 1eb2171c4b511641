/*
 * Value converter that shows the first entry of a string collection, such as a list of validation
 * messages, and converts nothing back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace FenviLix.Mobile.Converters
{
    public partial class FirstValidationErrorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not an ICollection<string>, including null, or an empty collection
            // gives null.
            return !(value is ICollection<string> list) || list.Count <= 0 ? null : list.ElementAt(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
