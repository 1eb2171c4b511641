/*
 * Popup page code-behind whose constructor only builds its compiled XAML layout.
 */
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsletterConfirmationView : Rg.Plugins.Popup.Pages.PopupPage
    {
        public NewsletterConfirmationView()
        {
            // Creates the XAML-declared controls before any are used.
            InitializeComponent();
        }
    }
}
