/*
 * Code-behind for a popup page whose layout comes from compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewReminderView : PopupPage
    {
        public ReviewReminderView()
        {
            // Builds the XAML-defined controls; they stay null until this runs.
            InitializeComponent();
        }
    }
}
