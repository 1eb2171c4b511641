/*
 * Code-behind for a Xamarin.Forms page whose whole layout comes from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaterAnalysisRecomendationsView : ContentPage
    {
        public WaterAnalysisRecomendationsView()
        {
            // Builds the controls declared in XAML; they are unset until this call runs.
            InitializeComponent();
        }
    }
}
