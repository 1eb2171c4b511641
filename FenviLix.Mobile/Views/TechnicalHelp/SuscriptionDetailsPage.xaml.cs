/*
 * Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views.TechnicalHelp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuscriptionDetailsPage : ContentPage
    {
        public SuscriptionDetailsPage()
        {
            // Builds the XAML-declared controls, which must exist before anything uses them.
            InitializeComponent();
        }
    }
}
