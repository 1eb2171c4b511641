using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenviLix.Mobile.Converters
{
    public class HtmlHeaderStringConverter : IValueConverter
    {
        /// <summary>
        /// Wraps an HTML fragment in a whole document declaring utf-8, so a web view shows accents
        /// right.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "<html><head><meta charset=\"utf-8\" /><meta name=\"viewport\" content=\"width=device-width, initial-scale=1\" /></head><body>"
                + value + "</body></html>";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
