/*
 * Static helpers that parse decimal text, format doubles for display and remove tag-like markup
 * from strings.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace FenviLix.Mobile.Utils
{

    public static class ConverterUtil
    {

        public static double GetStringToDouble(string value)
        {
            // Commas become dots, so "3,5" and "3.5" both parse to 3.5.
            return double.Parse(value.Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        public static string GetDoubleStringOneDecimals(double value)
        {
            return value.ToString("0.#");
        }

        public static string GetDoubleStringWithoutDecimals(double value)
        {
            // The cast truncates toward zero, so 7.9 gives "7".
            return ((int)value).ToString();
        }

        public static string StripHTML(string input)
        {
            return Regex.Replace(input, "<.*?>", string.Empty);
        }
    }
}
