/*
 * Backs a popup for owners of older pools. The title is built from the local premium profile's
 * construction year, the pool's age in years and the user name. From the popup, the user can open
 * the old-pool information screen or postpone the reminder, which records the decision through
 * IPremiumService; both actions end by removing the popup. A failure while loading the title is
 * logged and propagated to the caller of InitializeAsync. In that case IsBusy is still cleared,
 * and base initialization is skipped.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Services;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class OwnersWithOldPoolsMessageViewModel : ViewModelBase
    {
        private readonly IPremiumService _premiumService;
        private readonly IUserService _userService;
        

        private string _titleMessage;
        public string TitleMessage
        {
            get => _titleMessage;
            set
            {
                if (string.Equals(_titleMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _titleMessage = value;
                OnPropertyChanged();
            }
        }

        public ICommand GoToOwnerOldPooInfoCommand => new AsyncCommand(GoToOwnerOldPooInfo);

        public ICommand PostponeReminderCommand => new AsyncCommand(PostponeReminder);

        public OwnersWithOldPoolsMessageViewModel(IPremiumService premiumService, IUserService userService, 
            IDialogService dialogService, INavigationService navigationService, 
            ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            _premiumService = premiumService;
            _userService = userService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            IsBusy = true;
            try
            {
                await LoadInitialData();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
                // The exception leaves InitializeAsync, so base.InitializeAsync below is not
                // reached when loading fails.
                throw e;
            }
            finally
            {
                IsBusy = false;
            }

            await base.InitializeAsync(navigationData);
        }

        private async Task LoadInitialData()
        {
            PremiumProfile premiumProfile = await _premiumService.GetLocalPremiumProfile();
            // Age is counted in whole calendar years, for example a ConstructionYear ten years
            // before the current year gives 10, whatever the month.
            int poolConstructionYears = DateTimeOffset.Now.Year - premiumProfile.ConstructionYear;

            string userName = await _userService.GetUserName();
            // The resource string receives the user name as {0}, the age in years as {1} and the
            // construction year as {2}.
            TitleMessage = string.Format(Resources.OwnersWithOldPoolsMessage_Title, userName, poolConstructionYears, premiumProfile.ConstructionYear);
        }
        
        private async Task ClosePopupAsync()
        {
            await NavigationService.RemovePopUpFromBackStackAsync();
        }
        
        private async Task PostponeReminder()
        {
            try
            {
                // If recording the decision fails, the error is only logged, and the popup is
                // closed anyway.
                await _premiumService.UpdateOwnerWithOldPoolLastDateDecision();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }
            
            // cerrar popup
            await ClosePopupAsync();
        }
        
        private async Task GoToOwnerOldPooInfo()
        {
            // The information page is pushed first, and the popup is removed from the back stack
            // afterwards.
            await NavigationService.NavigateToAsync<OwnerWithOldPoolsViewModel>();
            await ClosePopupAsync();
        }
    }
}
