/*
 * Keeps LineColorToApply, a plain notifying property, in step with focus and validity so that a
 * bound underline can recolour itself. The constructor hooks the Entry's Focused and Unfocused
 * events. Focusing sets IsValid back to true and applies the focus colour, and unfocusing restores
 * the normal colour. Setting IsValid to false is caught in the OnPropertyChanged override and
 * applies the invalid colour at once, even while focused. Changing only LineColor or TextColor
 * does not refresh LineColorToApply.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace FenviLix.Mobile.Controls
{
    /// <summary>
    /// Entry that tracks the colour its underline should have in LineColorToApply, as
    /// BorderlessPicker does: the focus colour while focused, the invalid colour when IsValid
    /// turns false, otherwise the normal colour.
    /// </summary>
    public class ExtendedEntry : Entry
    {
        #region Bindable Properties

        public static readonly BindableProperty LineColorProperty =
            BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(ExtendedEntry), Color.Default);

        public static readonly BindableProperty FocusLineColorProperty =
            BindableProperty.Create(nameof(FocusLineColor), typeof(Color), typeof(ExtendedEntry), Color.Default);

        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(ExtendedEntry), true);

        public static readonly BindableProperty InvalidLineColorProperty =
            BindableProperty.Create(nameof(InvalidLineColor), typeof(Color), typeof(ExtendedEntry), Color.Default);
        #endregion

        public ExtendedEntry()
        {
            Focused += OnFocused;
            Unfocused += OnUnfocused;
            // This runs before XAML sets any property, so the first value comes from the defaults:
            // with LineColor still Default it takes the TextColor of that moment.
            ResetLineColor();
        }

        private Color _lineColorToApply;
        /// <summary>
        /// Plain property rather than a bindable one; labels bind it by x:Reference.
        /// </summary>
        public Color LineColorToApply
        {
            get => _lineColorToApply;
            set
            {
                // PropertyChanged is raised only on a real change; that notification also passes
                // through the override below, which ignores this name.
                if (_lineColorToApply != value)
                {
                    _lineColorToApply = value;
                    OnPropertyChanged(nameof(LineColorToApply));
                }
            }
        }

        public Color LineColor
        {
            get => (Color)GetValue(LineColorProperty);
            set => SetValue(LineColorProperty, value);
        }

        public Color FocusLineColor
        {
            get => (Color)GetValue(FocusLineColorProperty);
            set => SetValue(FocusLineColorProperty, value);
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public Color InvalidLineColor
        {
            get => (Color)GetValue(InvalidLineColorProperty);
            set => SetValue(InvalidLineColorProperty, value);
        }

        private void ResetLineColor()
        {
            LineColorToApply = GetNormalStateLineColor();
        }

        private void CheckValidity()
        {
            // Only the false case acts; turning valid again leaves the invalid colour in place
            // until the next focus or unfocus.
            if (IsValid == false)
            {
                LineColorToApply = InvalidLineColor;
            }
        }

        private Color GetNormalStateLineColor()
        {
            // A Default LineColor falls back to TextColor: LineColor Default with TextColor Black
            // gives Black.
            return LineColor == Color.Default ? TextColor : LineColor;
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == IsValidProperty.PropertyName)
                CheckValidity();
        }

        private void OnFocused(object sender, FocusEventArgs e)
        {
            // Focus colour overrides the invalid colour.
            IsValid = true;
            // The fallback is LineColor, not TextColor: with FocusLineColor and LineColor both
            // Default the focused value is Color.Default, while the unfocused one is TextColor.
            LineColorToApply = FocusLineColor != Color.Default ? FocusLineColor : LineColor;
        }

        private void OnUnfocused(object sender, FocusEventArgs e)
        {
            ResetLineColor();
        }
    }
}
