using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationDetailsView : ContentPage
    {
        public NotificationDetailsView()
        {
            // Only the layout; the view model loads the notification's body by its id.
            InitializeComponent();
        }
    }
}
