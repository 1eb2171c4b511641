using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenviLix.Mobile.Converters
{
    public partial class ChlorineToColorConverter : IValueConverter
    {
        /// <summary>
        /// Colour of a test-strip swatch for a measured value (a boxed float), for the
        /// chlorine swatches 0/0.5/1/3/5/10 ppm, DPD: from pale pink to deep magenta.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var measure = System.Convert.ToSingle(value, CultureInfo.InvariantCulture);
            if (measure < 0.25f)
                return Color.FromHex("#F4A7B9");
            if (measure < 0.75f)
                return Color.FromHex("#EE82A0");
            if (measure < 2f)
                return Color.FromHex("#E75480");
            if (measure < 4f)
                return Color.FromHex("#D63A6B");
            if (measure < 7.5f)
                return Color.FromHex("#B0124F");
            return Color.FromHex("#7B0A37");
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
