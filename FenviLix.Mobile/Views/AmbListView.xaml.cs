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
            var displayInfo = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;
            ambList.HeightRequest = displayInfo.Height / displayInfo.Density;
        }
    }
}
