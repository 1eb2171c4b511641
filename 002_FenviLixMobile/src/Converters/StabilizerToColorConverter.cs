using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenviLix.Mobile.Converters
{
    public partial class StabilizerToColorConverter : IValueConverter
    {
        /// <summary>
        /// Only one-way binding is supported; converting back always yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
