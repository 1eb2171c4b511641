using FenviLix.Mobile.ViewModels;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaterAnalysisHomeView : ContentPage
    {
        /// <summary>
        /// Code-behind only loads the XAML; answers, enabling and visibility all come from
        /// bindings.
        /// </summary>
        public WaterAnalysisHomeView()
        {
            // Builds the layout and its DataTriggers.
            InitializeComponent();
        }
    }
}
