/*
 * Backs a detail screen whose single command returns to the previous page with NavigateBackAsync
 * instead of removing a popup.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class OnBoardingMemberToolsDetailViewModel : ViewModelBase
    {
        public ICommand CloseCommand => new AsyncCommand(CloseScreen);

        public OnBoardingMemberToolsDetailViewModel(IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
        }

        private async Task CloseScreen()
        {
            // This pops the page pushed by OnBoardingMemberViewModel.KnowMore.
            await NavigationService.NavigateBackAsync();
        }
    }
}
