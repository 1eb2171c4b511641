/*
 * Search page that passes its appearing and disappearing events on to its binding context's
 * IPageLifeCylceEvents handlers.
 */
using FenviLix.Mobile.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpBoardSearchView : ContentPage
    {
        public HelpBoardSearchView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // The binding context must already implement IPageLifeCylceEvents; otherwise the as
            // cast yields null and the call throws.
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
