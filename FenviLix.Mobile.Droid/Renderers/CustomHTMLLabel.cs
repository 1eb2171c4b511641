/*
 * Renders a Xamarin.Forms Label on Android with its Text parsed as HTML, so tags such as bold or
 * line breaks appear as styling instead of raw markup. On each element change and each Text change
 * the base renderer runs first, and the HTML conversion then overwrites the plain text it set.
 */
using System.ComponentModel;
using Android.Content;
using Android.OS;
using Android.Text;
using FenviLix.Mobile.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace FenviLix.Mobile.Droid.Renderers
{
    public class CustomHtmlLabel : LabelRenderer
    {
        #region Properties

        protected HtmlLabel HtmlLabel { get; private set; }
        #endregion

        #region Constructor
        public CustomHtmlLabel(Context context) : base(context)
        {
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Called when [element changed].
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            // Base runs first so the native view exists and holds plain text before the HTML
            // version replaces it.
            base.OnElementChanged(e);
            SetHtmlFormattedText();
        }

        /// <summary>
        /// Called when [element property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName)
            {
                SetHtmlFormattedText();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the HTML formatted text.
        /// </summary>
        private void SetHtmlFormattedText()
        {
            // With no native view yet, or null or empty text, the view keeps whatever the base
            // renderer gave it.
            if (Control != null && !string.IsNullOrEmpty(Element.Text))
            {
#pragma warning disable CS0618 // Type or member is obsolete

                // Android N and later take the flags overload in legacy mode. Older versions have
                // only the single-argument form, which is why the obsolete warning is muted here.
                Control.TextFormatted = Build.VERSION.SdkInt >= BuildVersionCodes.N ? Html.FromHtml(Element.Text, FromHtmlOptions.ModeLegacy) : Html.FromHtml(Element.Text);
#pragma warning restore CS0618 // Type or member is obsolete
            }
        }
        #endregion
    }
}
