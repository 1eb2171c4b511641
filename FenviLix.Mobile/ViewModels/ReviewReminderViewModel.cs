/*
 * Drives a popup that asks the user to review the app and offers two exits. Reviewing opens the
 * platform-specific review URL in the external browser, records that the app was reviewed, then
 * closes the popup. Choosing a new reminder asks the user service to update the last review
 * decision date, then closes. A failure to record either choice is only logged, so the popup still
 * closes. An exception from opening the browser is not caught here, so the steps after it are
 * skipped.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class ReviewReminderViewModel : ViewModelBase
    {
        #region Variables

        private readonly IUserService _userService;

        #endregion

        #region Commands

        public ICommand AppReviewCommand => new AsyncCommand(ReviewApp);

        public ICommand SetNewReminderCommand => new AsyncCommand(SetNewReminder);

        #endregion

        #region Constructors

        public ReviewReminderViewModel(IUserService userService, IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            _userService = userService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Order is browser, then record, then close; each step waits for the one before it.
        /// </summary>
        private async Task ReviewApp()
        {
            await OpenExternalAppReview();
            await UpdateUserAppReview();
            await ClosePopupAsync();
        }

        private async Task OpenExternalAppReview()
        {
            // Uses the static Xamarin.Essentials Browser, with the URL chosen by the user service
            // for the current platform.
            await Browser.OpenAsync(_userService.GetUrlForReviewByPlatform(), BrowserLaunchMode.External);
        }

        private async Task UpdateUserAppReview()
        {
            try
            {
                // Errors are logged and swallowed so ReviewApp still closes the popup.
                await _userService.UpdateAppReviewed(true);
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }
        }

        private async Task SetNewReminder()
        {
            try
            {
                await _userService.UpdateReviewAppLastDateDecision();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }

            // Runs whether or not the update succeeded.
            await ClosePopupAsync();
        }

        private async Task ClosePopupAsync()
        {
            // Removes this popup from the navigation back stack.
            await NavigationService.RemovePopUpFromBackStackAsync();
        }

        #endregion
    }
}
