/*
 * Shows the terms and conditions as a popup and reports the user's choice to the opener as a bool.
 * ConfirmCommand reports true and NotNowCommand reports false. ViewLoginLegalWarningCommand
 * replaces this popup with the legal warning popup and reports no result.
 */
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class TermsAndConditionsViewModel : ViewModelWithResult<bool>
    {
        #region Command

        public ICommand ConfirmCommand => new Command(async () => await ConfirmTermsAndConditionDecision(true));

        public ICommand NotNowCommand => new Command(async () => await ConfirmTermsAndConditionDecision(false));

        public ICommand ViewLoginLegalWarningCommand => new AsyncCommand(ViewLegalWarning);

        #endregion

        public TermsAndConditionsViewModel(IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {

        }

        private async Task ConfirmTermsAndConditionDecision(bool termsAccepted)
        {
            try
            {
                // The callback runs before the popup is removed. The catch block also removes the
                // popup, so it closes even when the callback throws.
                OnResultAction?.Invoke(termsAccepted);
                await ClosePopupAsync();
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex);
                await ClosePopupAsync();
            }
        }

        private async Task ClosePopupAsync()
        {
            await NavigationService.RemovePopUpFromBackStackAsync();
        }

        private async Task ViewLegalWarning()
        {
            // This popup is removed before the legal warning popup is pushed, so the two are not
            // on the back stack together.
            await ClosePopupAsync();
            await NavigationService.NavigateToPopupAsync<LegalWarningViewModel>(true);
        }

    }
}
