using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TechnicalMobileContactView : PopupPage
    {
        /// <summary>
        /// Bindings resolve against a BindingContext assigned elsewhere, since the constructor sets
        /// none.
        /// </summary>
        public TechnicalMobileContactView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returning false keeps the popup open on taps outside it; CloseCommand's button is then
        /// the only on-screen way to dismiss.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false; //Return false if you don't want to close this popup page when a user click outside this area
        }
    }
}
