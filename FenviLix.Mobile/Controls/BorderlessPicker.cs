/*
 * Picker that works out an underline colour, LineColorToApply, from its focus and validity state
 * and raises a change notification for it. It also passes each selection change on to a bindable
 * command. Gaining focus picks the focus colour, and losing focus restores the normal colour.
 * IsValid turning false switches to the invalid colour through the OnPropertyChanged override. The
 * normal colour is LineColor, or TextColor while LineColor is left at Color.Default.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace FenviLix.Mobile.Controls
{
    public class BorderlessPicker : Picker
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

        public static readonly BindableProperty SelectedIndexChangedCommandProperty =
            BindableProperty.Create(nameof(SelectedIndexChangedCommand), typeof(ICommand), typeof(BorderlessPicker));
        #endregion

        /// <summary>
        /// The handlers are attached once here. The first reset runs before any property
        /// initialisers or bindings apply, so the underline starts at TextColor; the
        /// OnPropertyChanged override updates it when LineColor arrives later.
        /// </summary>
        public BorderlessPicker()
        {
            Focused += OnFocused;
            Unfocused += OnUnfocused;
            SelectedIndexChanged += BorderlessPicker_SelectedIndexChanged;
            ResetLineColor();
        }


        /// <summary>
        /// The new SelectedIndex is the command parameter, and the command runs only when one is
        /// bound and CanExecute accepts that same index.
        /// </summary>
        private void BorderlessPicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (sender is Picker picker && SelectedIndexChangedCommand != null)
            {
                if (SelectedIndexChangedCommand.CanExecute(picker.SelectedIndex))
                {
                    SelectedIndexChangedCommand.Execute(picker.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// The computed underline colour is a plain field, not a bindable property, so only the
        /// state handlers here change it; the setter raises PropertyChanged only when the value
        /// actually changes.
        /// </summary>
        private Color _lineColorToApply;
        public Color LineColorToApply
        {
            get => _lineColorToApply;
            set
            {
                if (_lineColorToApply != value)
                {
                    _lineColorToApply = value;
                    OnPropertyChanged(nameof(LineColorToApply));
                }
            }
        }

        /// <summary>
        /// Like the other setters, this one skips SetValue and the notification when the new value
        /// equals the current one.
        /// </summary>
        public Color LineColor
        {
            get => (Color)GetValue(LineColorProperty);
            set
            {
                if (LineColor != value)
                {
                    SetValue(LineColorProperty, value);
                    OnPropertyChanged(nameof(LineColor));
                }
            }
        }

        public Color FocusLineColor
        {
            get => (Color)GetValue(FocusLineColorProperty);
            set
            {
                if (FocusLineColor != value)
                {
                    SetValue(FocusLineColorProperty, value);
                    OnPropertyChanged(nameof(FocusLineColor));
                }
            }
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set
            {
                if (IsValid != value)
                {
                    SetValue(IsValidProperty, value);
                    OnPropertyChanged(nameof(IsValid));
                }
            }
        }

        public Color InvalidLineColor
        {
            get => (Color)GetValue(InvalidLineColorProperty);
            set
            {
                if (InvalidLineColor != value)
                {
                    SetValue(InvalidLineColorProperty, value);
                    OnPropertyChanged(nameof(InvalidLineColor));
                }
            }
        }

        public ICommand SelectedIndexChangedCommand
        {
            get => (ICommand)GetValue(SelectedIndexChangedCommandProperty);
            set
            {
                if (Equals(SelectedIndexChangedCommand, value)) return;
                SetValue(SelectedIndexChangedCommandProperty, value);
                OnPropertyChanged(nameof(SelectedIndexChangedCommand));
            }
        }

        private void ResetLineColor()
        {
            LineColorToApply = GetNormalStateLineColor();
        }

        /// <summary>
        /// This only acts when the picker has become invalid. Setting IsValid back to true leaves
        /// the current colour in place until the next focus or unfocus.
        /// </summary>
        private void CheckValidity()
        {
            if (IsValid == false)
            {
                LineColorToApply = InvalidLineColor;
            }
        }

        /// <summary>
        /// For example, with LineColor left at Color.Default and TextColor black, the normal
        /// underline is black; with LineColor red, it is red.
        /// </summary>
        private Color GetNormalStateLineColor()
        {
            return LineColor == Color.Default ? TextColor : LineColor;
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Keeps the underline in step with IsValid, and with LineColor set after construction
            // while the picker is neither focused nor invalid.
            if (propertyName == IsValidProperty.PropertyName) CheckValidity();
            else if (propertyName == LineColorProperty.PropertyName && !IsFocused && IsValid) ResetLineColor();
        }

        private void OnFocused(object sender, FocusEventArgs e)
        {
            IsValid = true; // Focus color should override invalid color.
            // With no focus colour set, this falls back to LineColor itself, not to TextColor.
            LineColorToApply = FocusLineColor != Color.Default ? FocusLineColor : LineColor;
        }

        private void OnUnfocused(object sender, FocusEventArgs e)
        {
            // Focus has already set IsValid to true, so the normal colour applies here.
            ResetLineColor();
        }
    }
}
