/*
 * Shows a popup page that stays open when the user taps outside it.
 */
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LegalWarningView : PopupPage
    {
        public LegalWarningView()
        { 
            InitializeComponent();
        }

        #region Overriden Methods
        protected override bool OnBackgroundClicked()
        {
            // Returning false makes the popup ignore the background tap, so the warning is not
            // dismissed that way.
            return false;
        }
        #endregion
    }
}
