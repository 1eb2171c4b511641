/*
 * Code-behind for a second resource dictionary built from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FontSizes : ResourceDictionary
    {
        public FontSizes()
        {
            // Fills the dictionary from the paired XAML when it is constructed.
            InitializeComponent();
        }
    }
}
