using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenviLix.Mobile.Converters
{
    public partial class StabilizerToColorConverter : IValueConverter
    {
        /// <summary>
        /// Colour of a test-strip swatch for a measured value (a boxed float), for the
        /// stabilizer swatches 0/40/100/150/300 ppm: from orange to purple.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var measure = System.Convert.ToSingle(value, CultureInfo.InvariantCulture);
            if (measure < 20f)
                return Color.FromHex("#F5B041");
            if (measure < 70f)
                return Color.FromHex("#DC7633");
            if (measure < 125f)
                return Color.FromHex("#C0392B");
            if (measure < 225f)
                return Color.FromHex("#A93266");
            return Color.FromHex("#76448A");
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
