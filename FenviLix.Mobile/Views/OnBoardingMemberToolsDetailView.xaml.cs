/*
 * A Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnBoardingMemberToolsDetailView : ContentPage
    {
        public OnBoardingMemberToolsDetailView()
        {
            // Builds the controls declared in XAML; without this call the page renders empty.
            InitializeComponent();
        }
    }
}
