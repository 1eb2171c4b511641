using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenviLix.Mobile.Converters
{
    public partial class AlkanilityToColorConverter : IValueConverter
    {
        /// <summary>
        /// Colour of a test-strip swatch for a measured value (a boxed float), for the
        /// alkalinity swatches 0/40/80/120/180/240 ppm: from yellow to blue green.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var measure = System.Convert.ToSingle(value, CultureInfo.InvariantCulture);
            if (measure < 20f)
                return Color.FromHex("#F7DC6F");
            if (measure < 60f)
                return Color.FromHex("#C5D86D");
            if (measure < 100f)
                return Color.FromHex("#82C785");
            if (measure < 150f)
                return Color.FromHex("#45B39D");
            if (measure < 210f)
                return Color.FromHex("#1F8A70");
            return Color.FromHex("#117864");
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
