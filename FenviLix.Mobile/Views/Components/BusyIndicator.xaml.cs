/*
 * Content view that only loads its XAML-declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusyIndicator : ContentView
    {
        public BusyIndicator()
        {
            // Skipping this call leaves the view blank.
            InitializeComponent();
        }
    }

}
