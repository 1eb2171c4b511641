/*
 * Applies extra CustomLabel settings to the native Android TextView: a line limit with an end
 * ellipsis, strike-through, underline and line spacing. All four are applied when the element is
 * set and again whenever Text changes. A change to the line, strike-through or underline property
 * reapplies only its own setting. Strike-through and underline each change a single bit of the
 * shared paint flags, so either can be toggled without affecting the other.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Text;
using FenviLix.Mobile.Controls;
using FenviLix.Mobile.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomLabel), typeof(CustomLabelRenderer))]

namespace FenviLix.Mobile.Droid.Renderers
{
    public class CustomLabelRenderer : LabelRenderer
    {
        #region Properties
        protected CustomLabel CustomLabel { get; private set; }
        #endregion

        #region Constructor
        public CustomLabelRenderer(Context context) : base(context)
        {
        }
        #endregion

        #region overrides
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            SetMultiline();
            SetStrikeThrough();
            SetUnderline();
            SetLineSpacing();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName.Equals(Label.TextProperty.PropertyName))
            {
                SetMultiline();
                SetStrikeThrough();
                SetUnderline();
                SetLineSpacing();
            }
            else if (e.PropertyName == CustomLabel.LinesProperty.PropertyName)
            {
                SetMultiline();
            }
            else if (e.PropertyName == CustomLabel.IsStrikeThroughProperty.PropertyName)
            {
                SetStrikeThrough();
            }
            else if (e.PropertyName == CustomLabel.IsUnderlinedProperty.PropertyName)
            {
                SetUnderline();
            }
        }
        #endregion

        #region private methods
        private void SetMultiline()
        {
            if (Element is CustomLabel label)
            {
                // A Lines value of -1 leaves the label unlimited. Any other value caps the view,
                // so with Lines = 2 a long text shows two lines ending in an ellipsis.
                if (label.Lines != -1 && !string.IsNullOrEmpty(label.Text))
                {
                    // Windows line breaks become spaces, so the capped lines are filled by
                    // wrapping. Writing Text back can raise another Text change and rerun these
                    // steps, and by then the text holds no such pairs.
                    label.Text = label.Text.Replace("\r\n", " ");
                    Control.Ellipsize = TextUtils.TruncateAt.End;
                    Control.SetSingleLine(false);
                    Control.SetMaxLines(label.Lines);
                }
            }
        }
        private void SetStrikeThrough()
        {
            var label = (CustomLabel)Element;
            // OR sets only the strike-through bit and AND with its complement clears it, leaving
            // the underline bit and the other flags as they were.
            if (label.IsStrikeThrough)
                Control.PaintFlags |= PaintFlags.StrikeThruText;
            else
                Control.PaintFlags &= ~PaintFlags.StrikeThruText;
        }

        private void SetUnderline()
        {
            var label = (CustomLabel)Element;
            if (label.IsUnderlined)
                Control.PaintFlags |= PaintFlags.UnderlineText;
            else
                Control.PaintFlags &= ~PaintFlags.UnderlineText;
        }

        private void SetLineSpacing()
        {
            var label = (CustomLabel)Element;
            var lineSpacing = label.LineSpacing;
            Control.SetLineSpacing(1, (float)lineSpacing);
            UpdateLayout();
        }
        #endregion
    }
}
