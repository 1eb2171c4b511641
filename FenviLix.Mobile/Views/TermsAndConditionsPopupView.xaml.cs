/*
 * Code-behind for a popup page from Rg.Plugins.Popup whose content comes entirely from its
 * compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsPopupView : PopupPage
    {
        public TermsAndConditionsPopupView()
        {
            // Builds the XAML content; named elements stay null until this call has run.
            InitializeComponent();
        }
    }
}
