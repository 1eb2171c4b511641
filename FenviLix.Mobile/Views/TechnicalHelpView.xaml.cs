/*
 * Code-behind for a Xamarin.Forms page whose content comes entirely from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TechnicalHelpView : ContentPage
    {
        public TechnicalHelpView()
        {
            // Builds the XAML-declared controls; without this call the page stays empty.
            this.InitializeComponent();
        }
    }
}
