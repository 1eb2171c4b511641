/*
 * Content view defined by its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusyIndicatorAnimated : ContentView
    {
        public BusyIndicatorAnimated()
        {
            // Creates the markup's children at construction, since nothing else initializes them.
            InitializeComponent();
        }
    }

}
