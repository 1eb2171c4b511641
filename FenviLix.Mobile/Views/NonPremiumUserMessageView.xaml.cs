/*
 * Code-behind for a popup page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NonPremiumUserMessageView : Rg.Plugins.Popup.Pages.PopupPage
    {
        public NonPremiumUserMessageView()
        {
            // Builds the XAML-declared content; named elements are null before this call.
            InitializeComponent();
        }
    }
}
