/*
 * Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendQuestionView : ContentPage
    {
        public SendQuestionView()
        {
            // Creates the controls declared in XAML; named elements stay null until then.
            InitializeComponent();
        }
    }
}
