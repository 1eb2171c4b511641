using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaterAnalysisHomeView : ContentPage
    {
    }
}
