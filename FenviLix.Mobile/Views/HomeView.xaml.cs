using FenviLix.Mobile.Interfaces;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : ContentPage
    {
        public HomeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards page lifecycle to the view model: the start-up popups and the user's name
        /// load only there.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            (BindingContext as IPageLifeCylceEvents).OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            (BindingContext as IPageLifeCylceEvents).OnDisappearing();
        }
    }
}
