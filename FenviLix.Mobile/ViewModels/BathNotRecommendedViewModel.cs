/*
 * Backs a popup with one confirm action. Running OkCommand removes the popup from the navigation
 * back stack, so the user returns to the page that opened it. The class keeps no state of its own.
 * The water analysis home screen opens it as a popup when the water is greenish.
 */
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;
using System.Windows.Input;
using System.Threading.Tasks;

namespace FenviLix.Mobile.ViewModels
{
    public class BathNotRecommendedViewModel : ViewModelBase
    {

        public ICommand OkCommand => new AsyncCommand(ClosePopupAsync);

        public BathNotRecommendedViewModel(IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService)
            : base(dialogService, navigationService, loggerService)
        {

        }

        private async Task ClosePopupAsync()
        {
            await NavigationService.RemovePopUpFromBackStackAsync();
        }
    }
}
