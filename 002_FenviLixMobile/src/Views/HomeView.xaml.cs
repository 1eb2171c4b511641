using FenviLix.Mobile.ViewModels;
using FenviLix.Mobile.Manager;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
    public partial class HomeView : ContentPage
    {
    }
}
