/*
 * Backs a build-compiled XAML resource dictionary whose resources come from its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ButtonStyles : ResourceDictionary
    {
        public ButtonStyles()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
