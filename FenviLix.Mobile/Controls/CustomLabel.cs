/*
 * Label subclass that adds underline, strike-through, line count and line spacing settings. This
 * class only stores these values and raises change notifications for them.
 */
using Xamarin.Forms;

namespace FenviLix.Mobile.Controls
{
    public class CustomLabel : Label
    {

        public static readonly BindableProperty IsUnderlinedProperty =
            BindableProperty.Create(nameof(IsUnderlined), typeof(bool), typeof(CustomLabel), false);

        public static readonly BindableProperty IsStrikeThroughProperty =
            BindableProperty.Create(nameof(IsStrikeThrough), typeof(bool), typeof(CustomLabel), false);

        /// <summary>
        /// The default of -1 lies outside any real line count.
        /// </summary>
        public static readonly BindableProperty LinesProperty =
        BindableProperty.Create(nameof(Lines), typeof(int), typeof(Label), -1);

        private double lineSpacing;


        /// <summary>
        /// Unlike the others, this is a plain field and not a bindable property, so it can't be a
        /// binding target. OnPropertyChanged gets its name through CallerMemberName.
        /// </summary>
        public double LineSpacing
        {
            get => lineSpacing;
            set
            {
                if (lineSpacing == value) return;

                lineSpacing = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each setter returns early when the value is unchanged, so no notification is raised.
        /// </summary>
        public bool IsUnderlined
        {
            get => (bool)GetValue(IsUnderlinedProperty);
            set
            {
                if (IsUnderlined == value) return;

                SetValue(IsUnderlinedProperty, value);
                OnPropertyChanged(nameof(IsUnderlined));
            }
        }

        public bool IsStrikeThrough
        {
            get => (bool)GetValue(IsStrikeThroughProperty);
            set
            {
                if (IsStrikeThrough == value) return;

                SetValue(IsStrikeThroughProperty, value);
                OnPropertyChanged(nameof(IsStrikeThrough));
            }
        }

        public int Lines
        {
            get => (int)GetValue(LinesProperty);
            set
            {
                if (Lines == value) return;

                SetValue(LinesProperty, value);
                OnPropertyChanged(nameof(Lines));
            }
        }
    }

}
