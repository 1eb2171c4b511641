/*
 * Code-behind for a XAML page whose constructor only builds its declared layout.
 */
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views.TechnicalHelp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpBoardPlanInfoPage : Xamarin.Forms.ContentPage
    {
        public HelpBoardPlanInfoPage()
        {
            // Without this call, none of the page's XAML-declared controls would exist.
            InitializeComponent();
        }
    }
}
