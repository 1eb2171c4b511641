/*
 * Runs the app's start-up sequence. It clears the back stack, asks the authentication service
 * whether this app version is still accepted, and then initialises the main navigation, using a
 * different entry when the launch flag is true. An outdated version gets an alert, and start-up
 * stops there. If navigation start-up fails, the error is logged and shown, and ShowResend becomes
 * true so the view can offer ResendCommand. ResendCommand retries the same start-up as a normal
 * launch.
 */
using FenviLix.Mobile.CustomExceptions;
using FenviLix.Mobile.Services.Authentication;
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
    public class ExtendedSplashViewModel : ViewModelBase
    {
        #region Services
        private readonly IAuthenticationService _authenticationService;
        #endregion

        #region Attributes
        private bool _showResend;

        public bool ShowResend
        {
            get => _showResend;
            set
            {
                if (_showResend == value)
                    return;

                _showResend = value;
                OnPropertyChanged(nameof(ShowResend));
            }
        }
        #endregion

        #region Commands
        private ICommand _resendCommand;

        public ICommand ResendCommand
        {
            get { return _resendCommand; }
            private set 
            {
                if (Equals(_resendCommand, value))
                    return;

                _resendCommand = value;
                OnPropertyChanged(nameof(ResendCommand));
            }
        }
        #endregion

        #region Constructor
        public ExtendedSplashViewModel(
            IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService,
            IAuthenticationService authenticationService) : base(dialogService, navigationService, loggerService)
        {
            _authenticationService = authenticationService;
            ResendCommand = new AsyncCommand(Resend);
        }
        #endregion

        #region Methods
        public override async Task InitializeAsync(object navigationData)
        {
            // This runs before the version check, so it happens even when start-up stops at the
            // update alert.
            await NavigationService.RemoveBackStackAsync();

            if (await IsValidMobileVersion())
                await Init(navigationData);
            else
                await DialogService.ShowAlertAsync(Resources.MobileVersionUpdateMessage, Resources.MobileVersionUpdateTitle, Resources.GeneralOkButton);
        }

        private async Task Resend()
        {
            // ShowResend is cleared before the retry and set to true again only if Init fails once
            // more. Passing false means a retry never takes the notification path, even when the
            // first launch did.
            ShowResend = false;
            await Init(false);
        }

        private async Task<bool> IsValidMobileVersion()
        {
            IsBusy = true;

            try
            {
                return await _authenticationService.IsValidMobileVersion();
            }
            catch (Exception exception)
            {
                LoggerService.LogError(exception);
                // A failed version check counts as valid, so errors from the check itself do not
                // block start-up; InitializeAsync then goes on to Init.
                return true;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task Init(object navigationData)
        {
            IsBusy = true;

            try
            {
                // Only a boxed true (the app was opened from a notification) lands on the
                // notifications tab; null or any other value is a normal start.
                bool hasNotification = navigationData is bool && (bool)navigationData;
                if (hasNotification)
                    await NavigationService.InitializeAsync(2);
                else
                    await NavigationService.InitializeAsync(null);
            }
            catch (ServiceUnavailableException serviceException)
            {
                // Handler service error
                ShowResend = true;
                // Every catch sets ShowResend, so the retry is offered whatever failed. The
                // specific exception types must stay before the general Exception catch, or they
                // would never be reached.
                LoggerService.LogError(serviceException);
                await DialogService.ShowAlertAsync(serviceException.Message, Resources.ErrrorMessage_ServiceUnavailableTitle, Resources.GeneralOkButton);
            }
            catch (NotInternetConnectionException internetException)
            {
                // Handler not internet connection error
                ShowResend = true;
                LoggerService.LogError(internetException);
                // The exception message is passed to a base view model helper rather than shown
                // with a direct alert as in the service case.
                await ShowNoInternetConnectionErrorMessage(internetException.Message);
            }
            catch (Exception exception)
            {
                // Handler generic error
                ShowResend = true;
                LoggerService.LogError(exception);
                await ShowGenericErrorMessage(exception.Message);
            }
            finally
            {
                // IsBusy is cleared on success and on every failure path.
                IsBusy = false;
            }
        }
        #endregion
    }
}
