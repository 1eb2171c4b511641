using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PoolServicesPage : ContentPage
    {
        public PoolServicesPage()
        {
            InitializeComponent();
            // DeviceDisplay height is in physical pixels, not device-independent units, so the
            // list is usually taller than the screen.
            serviceList.HeightRequest = DeviceDisplay.MainDisplayInfo.Height;
        }
    }
}
