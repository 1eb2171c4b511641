using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AmbListView : ContentPage
    {
        public AmbListView()
        {
            InitializeComponent();

            // Height is in pixels, read once here and divided by the density; ambList exists only
            // after InitializeComponent.
            ambList.HeightRequest = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Height / Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
        }
    }
}
