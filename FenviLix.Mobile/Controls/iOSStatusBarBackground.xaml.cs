/*
 * ContentView that is shown only on iOS: the constructor sets its visibility from the runtime
 * platform, and a property-change override keeps it hidden on every other platform.
 */
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class iOSStatusBarBackground : ContentView
    {
        public iOSStatusBarBackground()
        {
            InitializeComponent();

            IsVisible = Device.RuntimePlatform == Device.iOS;
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == IsVisibleProperty.PropertyName)
            {
                // Setting IsVisible here re-enters this override, but that second pass sees false
                // and stops, so it cannot loop.
                if (IsVisible && Device.RuntimePlatform != Device.iOS)
                {
                    IsVisible = false;
                }
            }
        }
    }
}
