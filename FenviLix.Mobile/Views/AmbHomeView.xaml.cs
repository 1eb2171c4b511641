/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AmbHomeView : ContentPage
    {
        public AmbHomeView()
        {
            // Builds the page's controls from its XAML.
            InitializeComponent();
        }
    }
}
