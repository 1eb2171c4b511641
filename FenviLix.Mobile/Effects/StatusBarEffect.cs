/*
 * Keeps a StatusBarEffect on a visual element while either attached property, Mode or Color,
 * differs from its default, and removes it once both are back at their defaults. Both properties
 * share one change handler, so changing either one re-checks the pair.
 */
using FenviLix.Mobile.Helpers;
using Xamarin.Forms;

namespace FenviLix.Mobile.Effects
{
    public class StatusBarEffect : RoutingEffect
    {
        public static readonly BindableProperty ModeProperty = BindableProperty.CreateAttached("Mode", typeof(StatusBarMode), typeof(StatusBarEffect), StatusBarMode.Default, propertyChanged: OnPropertyChangedChanged);
	

        public static StatusBarMode GetMode(BindableObject bindable) =>
            (StatusBarMode)bindable.GetValue(ModeProperty);

        public static void SetMode(BindableObject bindable, StatusBarMode mode) =>
            bindable.SetValue(ModeProperty, mode);

        /// <summary>
        /// The Color getter unboxes the stored value, so it is read back as a Color struct.
        /// </summary>
        public static readonly BindableProperty ColorProperty = BindableProperty.CreateAttached("Color", typeof(Color), typeof(StatusBarEffect), null, propertyChanged: OnPropertyChangedChanged);

        public static Color GetColor(BindableObject bindable) =>
            (Color)bindable.GetValue(ColorProperty);

        public static void SetColor(BindableObject bindable, Color color) =>
            bindable.SetValue(ColorProperty, color);

        public StatusBarEffect()
            : base("FenviLix.StatusBarEffect")
        {
        }

        private static void OnPropertyChangedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is VisualElement element))
                return;

            // For example, Mode left at Default with Color set to Red adds the effect, and
            // resetting Color to default(Color) with Mode still Default removes it. A Color equal
            // to default(Color) counts as unset.
            if (GetMode(bindable) != StatusBarMode.Default || GetColor(bindable) != default)
                element.AddEffect<StatusBarEffect>();
            else
                element.RemoveEffect<StatusBarEffect>();
        }
    }
}
