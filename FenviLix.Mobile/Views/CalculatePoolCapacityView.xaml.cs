/*
 * Code-behind for a popup page whose layout is built from the compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalculatePoolCapacityView : PopupPage
    {
        public CalculatePoolCapacityView()
        {
            InitializeComponent();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area around it is tapped.
            return false;
        }
    }
}
