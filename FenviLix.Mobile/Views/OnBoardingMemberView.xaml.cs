/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnBoardingMemberView : ContentPage
    {
       public OnBoardingMemberView()
        {
            // Builds the XAML-defined controls; without it the page stays empty.
            InitializeComponent();
        }
    }
}
