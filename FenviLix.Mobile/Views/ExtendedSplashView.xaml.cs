using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtendedSplashView : ContentPage
    {
        public ExtendedSplashView()
        {
            // Only the layout; the view model checks the version and starts navigation.
            InitializeComponent();
        }
    }
}
