/*
 * Backs a message popup with two choices: dismiss it, or dismiss it and open the premium profile
 * screen.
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
    public class NonPremiumUserMessageViewModel : ViewModelBase
    {
        public ICommand OkCommand => new AsyncCommand(ClosePopupAsync);
        public ICommand BePremiumCommand => new AsyncCommand(OpenPremiumScreenAsync);


        public NonPremiumUserMessageViewModel(IDialogService dialogService, INavigationService navigationService, 
            ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
        }
        
        private async Task ClosePopupAsync()
        {
            await NavigationService.RemovePopUpFromBackStackAsync();
        }
        
        private async Task OpenPremiumScreenAsync()
        {
            // The popup is removed from the back stack first, so the premium screen is pushed only
            // after the popup is gone.
            await ClosePopupAsync();
            await NavigationService.NavigateToAsync<PremiumProfileViewModel>();
        }
    }
}
