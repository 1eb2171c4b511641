/*
 * Code-behind for a XAML page that, on construction, sets its summary list's height to the full
 * screen height.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace FenviLix.Mobile.Views.TechnicalHelp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuscriptionsSummaryPage : ContentPage
    {
        public SuscriptionsSummaryPage()
        {
            InitializeComponent();
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            // Display height is in pixels, so dividing by density gives layout units; for example,
            // 2400 pixels at density 3 gives 800.
            suscriptionSummaryList.HeightRequest = displayInfo.Height / displayInfo.Density;
        }
    }
}
