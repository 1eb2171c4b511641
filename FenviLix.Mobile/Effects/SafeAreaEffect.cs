/*
 * Adds or removes one routing effect on a visual element according to the attached ApplyTo value:
 * any value other than None adds a SafeAreaEffect if the element has none, and None removes it.
 * The effect itself holds no logic; the base constructor resolves the platform effect by the name
 * passed in.
 */
using FenviLix.Mobile.Helpers;
using Xamarin.Forms;

namespace FenviLix.Mobile.Effects
{
    public class SafeAreaEffect : RoutingEffect
    {
        public static readonly BindableProperty ApplyToProperty = BindableProperty.CreateAttached(
            "ApplyTo", typeof(SafeAreaLocation), typeof(SafeAreaEffect), SafeAreaLocation.None,
            propertyChanged: SafeAreaPropertyChanged);

        public static SafeAreaLocation GetApplyTo(BindableObject bindable) =>
            (SafeAreaLocation)bindable.GetValue(ApplyToProperty);

        public static void SetApplyTo(BindableObject bindable, SafeAreaLocation loc) =>
            bindable.SetValue(ApplyToProperty, loc);

        public SafeAreaEffect()
            : base("FenviLix.SafeAreaEffect")
        {
        }

        private static void SafeAreaPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Bindables that are not visual elements keep the attached value but get no effect.
            if (!(bindable is VisualElement element))
                return;

            if (GetApplyTo(bindable) != SafeAreaLocation.None)
                element.AddEffect<SafeAreaEffect>();
            else
                element.RemoveEffect<SafeAreaEffect>();
        }
    }
}
