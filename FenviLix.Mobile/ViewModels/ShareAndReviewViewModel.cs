/*
 * Drives a popup with three actions: review the app, share it, or close. InitializeAsync sets
 * IsReviewedApp from the ReviewedApp flag of a User passed as navigation data. Reviewing opens the
 * platform review URL through the injected IBrowser, records the review, then closes. Sharing
 * records the share, closes the popup, then opens the system share sheet with the landing URL and
 * a fixed message. A failure to record either action is only logged, so the flow continues.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using Share = Xamarin.Essentials.Share;

namespace FenviLix.Mobile.ViewModels
{
    public class ShareAndReviewViewModel : ViewModelBase
    {
        #region Variables

        private readonly IUserService _userService;
        /// <summary>
        /// Injected as the IBrowser interface, unlike the reminder popup, which calls the static
        /// Browser class directly.
        /// </summary>
        private readonly IBrowser _browserService;
        
        /// <summary>
        /// Bound to the view; stays false unless a User arrives as navigation data.
        /// </summary>
        private bool _isReviewedApp;

        #endregion

        #region Properties

        public bool IsReviewedApp
        {
            get => _isReviewedApp;
            set
            {
                if (_isReviewedApp == value)
                {
                    return;
                }

                _isReviewedApp = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        public ICommand AppReviewCommand => new AsyncCommand(ReviewApp);

        public ICommand ShareAppLinkCommand => new AsyncCommand(ShareApp);

        public ICommand CloseCommand => new AsyncCommand(ClosePopupAsync);

        #endregion

        #region Constructors

        public ShareAndReviewViewModel(IUserService userService, IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService, IBrowser browserService) : base(dialogService, navigationService,
            loggerService)
        {
            _userService = userService;
            _browserService = browserService;
        }

        #endregion

        #region InitializeAsync method

        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                // Any other navigation data, including null, leaves IsReviewedApp at its current
                // value.
                if (navigationData is User)
                {
                    SetInitialInfo(navigationData as User);
                }
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
                // The error is logged and then rethrown to the caller, so base InitializeAsync is
                // not reached.
                throw e;
            }

            await base.InitializeAsync(navigationData);
        }

        #endregion

        #region Methods

        private void SetInitialInfo(User localUser)
        {
            IsReviewedApp = localUser.ReviewedApp;
        }

        private async Task ClosePopupAsync()
        {
            await NavigationService.RemovePopUpFromBackStackAsync();
        }

        /// <summary>
        /// Order is browser, then record, then close; an exception from opening the browser is not
        /// caught, so the later steps are skipped.
        /// </summary>
        private async Task ReviewApp()
        {
            await OpenExternalAppReview();
            await UpdateUserAppReview();
            await ClosePopupAsync();
        }

        private async Task OpenExternalAppReview()
        {
            var reviewURL = _userService.GetUrlForReviewByPlatform();
            await _browserService.OpenAsync(reviewURL, BrowserLaunchMode.External);
        }

        private async Task UpdateUserAppReview()
        {
            try
            {
                // Errors are logged and swallowed so the popup still closes.
                await _userService.UpdateAppReviewed(true);
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }
        }

        private async Task ShareApp()
        {
            await UpdateUserAppShare();

            // The popup is removed first, so the share sheet opens over the page underneath rather
            // than over this popup.
            await ClosePopupAsync();
            // Shares the landing URL from the app's constants together with a fixed text string.
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = Helpers.Constants.BrireniaLandingUrl,
                Text = "Descarga FenviLix"
            });
        }

        private async Task UpdateUserAppShare()
        {
            try
            {
                // Recording failures are only logged, so the share sheet still opens.
                await _userService.UpdateAppShared(true);
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }
        }

        #endregion
    }
}
