/*
 * Code-behind for a Xamarin.Forms view whose constructor loads its XAML, compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaterAnalysisCongratulationsView
    {
        public WaterAnalysisCongratulationsView()
        {
            // Builds the elements declared in XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
