using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpBoardPage : ContentPage
    {
        public HelpBoardPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates helpBoardList; MainDisplayInfo.Height
            // is in physical pixels, so it is divided by the density.
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            helpBoardList.HeightRequest = displayInfo.Height / displayInfo.Density;
        }
    }
}
