/*
 * Code-behind for a popup page whose XAML layout is compiled ahead and built on construction.
 */
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShareAndReviewView : Rg.Plugins.Popup.Pages.PopupPage
    {
        public ShareAndReviewView()
        {
            // Builds the XAML layout; its named elements stay unset until this call runs.
            InitializeComponent();
        }
    }
}
