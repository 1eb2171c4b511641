using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomeAnimationPage : ContentPage
    {
        public WelcomeAnimationPage()
        {
            // Only the layout; a tap on the logo runs FinishedCommand.
            InitializeComponent();
        }
    }
}
