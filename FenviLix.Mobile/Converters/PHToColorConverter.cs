using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenviLix.Mobile.Converters
{
    public partial class PHToColorConverter : IValueConverter
    {
        /// <summary>
        /// Colour of a test-strip swatch for a measured value (a boxed float), for the
        /// pH swatches 6.2/6.8/7.2/7.8/8.3, phenol red: yellow to magenta.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var measure = System.Convert.ToSingle(value, CultureInfo.InvariantCulture);
            if (measure < 6.5f)
                return Color.FromHex("#F4D03F");
            if (measure < 7.0f)
                return Color.FromHex("#F5B041");
            if (measure < 7.5f)
                return Color.FromHex("#EB984E");
            if (measure < 8.0f)
                return Color.FromHex("#E74C3C");
            return Color.FromHex("#C0392B");
        }

        /// <summary>
        /// Only one-way binding is supported; converting back always yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
