/*
 * Declares a popup page whose content comes from its XAML markup, compiled at build time.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OwnersWithOldPoolsMessageView : PopupPage
    {
        public OwnersWithOldPoolsMessageView()
        {
            // Builds the XAML-defined elements.
            InitializeComponent();
        }
    }
}
