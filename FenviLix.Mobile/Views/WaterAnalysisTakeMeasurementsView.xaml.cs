/*
 * Xamarin.Forms page whose constructor builds its compiled XAML layout, then sets up its bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaterAnalysisTakeMeasurementsView : ContentPage
    {
        public WaterAnalysisTakeMeasurementsView()
        {
            InitializeComponent();

            // Runs only after InitializeComponent has created the XAML-defined elements.
            SetBindings();
        }
    }
}
