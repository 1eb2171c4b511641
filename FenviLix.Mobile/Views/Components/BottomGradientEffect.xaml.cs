/*
 * Content view whose visuals are declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomGradientEffect : ContentView
    {
        public BottomGradientEffect()
        {
            // Without this call the view shows nothing.
            InitializeComponent();
        }
    }

}
