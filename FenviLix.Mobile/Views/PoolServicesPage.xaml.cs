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
            // DeviceDisplay height is in physical pixels; divided by the density it is in
            // device-independent units, the screen's height.
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            serviceList.HeightRequest = displayInfo.Height / displayInfo.Density;
        }
    }
}
