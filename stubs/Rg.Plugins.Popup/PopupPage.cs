// Stand-in for Rg.Plugins.Popup (not served by any registry here): PopupPage, the page type of the app's 10 popups.
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        public IPopupAnimation Animation
        {
            get => (IPopupAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        // Return false to keep the popup open when the user taps outside it.
        protected virtual bool OnBackgroundClicked() => true;

        // Not a library member: the phone calls it for a tap outside this popup. Closes it (when it is
        // the top popup) unless OnBackgroundClicked returns false; returns whether it closed.
        public bool SendBackgroundClick()
        {
            var stack = PopupNavigation.Instance.PopupStack;
            if (stack.Count == 0 || stack[stack.Count - 1] != this || !OnBackgroundClicked())
                return false;
            PopupNavigation.Instance.PopAsync();
            return true;
        }
    }
}
