/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
namespace FenviLix.Mobile.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloudyWaterRecomendationsView : ContentPage
    {
        public CloudyWaterRecomendationsView()
        {
            // Loads the XAML-defined controls; named elements are unavailable until this call
            // returns.
            InitializeComponent();
        }
    }
}
