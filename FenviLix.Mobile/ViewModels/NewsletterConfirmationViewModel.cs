/*
 * Backs a popup asking the user to accept the newsletter. Declining records when the decision was
 * made and always closes the popup, even if recording fails. Accepting records the consent and
 * closes the popup only on success. On failure the popup stays open behind a generic error alert.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class NewsletterConfirmationViewModel : ViewModelBase
    {
        #region Properties

        readonly IUserService _userService;
        #endregion

        #region Commands

        /// <summary>
        /// Both command properties build a new command on each read.
        /// </summary>
        public ICommand ConfirmNewsletterCommand => new AsyncCommand(ConfirmNewsletterPermission);

        public ICommand DenyNewsletterCommand => new AsyncCommand(DenyNewsletterPermission);
        #endregion

        public NewsletterConfirmationViewModel
            (
                IUserService userService,
                IDialogService dialogService,
                INavigationService navigationService,
                ILoggerService loggerService
            ) : base(dialogService, navigationService, loggerService)
        {
            _userService = userService;
        }

        /// <summary>
        /// A failure to save the decision date is logged but not shown, and the popup closes
        /// anyway.
        /// </summary>
        async Task DenyNewsletterPermission()
        {
            try
            {
                await _userService.UpdateNewsletterLastDateDecision();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }
            await ClosePopupAsync();
        }

        async Task ClosePopupAsync()
        {
            await NavigationService.RemovePopUpFromBackStackAsync();
        }

        async Task ConfirmNewsletterPermission()
        {
            IsBusy = true;
            try
            {
                await _userService.UpdateNewsletterConfirmation(true);
                // Reached only when the update succeeds, so a failure leaves the popup open for
                // another try.
                await ClosePopupAsync();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
                await DialogService.ShowAlertAsync(Resources.GeneralDialogErrorDescription,
                                                   Resources.GeneralDialogErrorTitle,
                                                   Resources.GeneralOkButton);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
