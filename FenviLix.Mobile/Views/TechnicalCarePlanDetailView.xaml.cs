/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TechnicalCarePlanDetailView : ContentPage
    {
        public TechnicalCarePlanDetailView()
        {
            // Must run first, because it creates the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
