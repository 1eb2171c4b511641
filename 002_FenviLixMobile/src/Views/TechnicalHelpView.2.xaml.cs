using Xamarin.Forms;

namespace FenviLix.Mobile.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TechnicalHelpView : ContentPage
    {
        public TechnicalHelpView()
        {
            // Builds the XAML tree; bindings apply only once a BindingContext is set.
            InitializeComponent();
        }
    }
}
