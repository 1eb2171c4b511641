/*
 * Label style resource dictionary whose compiled XAML entries load when it is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelStyles : ResourceDictionary
    {
        public LabelStyles()
        {
            // Fills this dictionary with the entries defined in its XAML.
            InitializeComponent();
        }
    }
}
