/*
 * Drives a welcome screen that shows the user's name, toggles an extra-information section
 * together with its link text, and offers two exits. Both exits mark the welcome as finished in
 * settings before navigating. The complete-profile exit opens the premium profile flagged as a
 * first login. The skip exit also marks the first profile as finished and goes to the main screen.
 */
using System;
using System.Threading.Tasks;
using FenviLix.Mobile.Models.NavigationHelpers;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class WelcomeViewModel : ViewModelBase
    {
        #region Private members

        private readonly IUserService _userService;
        private readonly ISettingsService _settingsService;
        private string _userName;
        private bool _isKnowMore;
        private string _knowMoreText;

        #endregion

        #region Public members

        public string UserName
        {
            get => _userName;
            set
            {
                if (string.Equals(_userName, value, StringComparison.Ordinal)) return;
                _userName = value;
                OnPropertyChanged();
            }
        }

        public bool IsKnowMore
        {
            get => _isKnowMore;
            set
            {
                if (_isKnowMore == value) return;
                _isKnowMore = value;
                // KnowMoreCommand is rebuilt on every read, so this notification gives bindings a
                // new command alongside the flag change.
                OnPropertyChanged(nameof(KnowMoreCommand));
                OnPropertyChanged();
            }
        }

        public string KnowMoreText
        {
            get => _knowMoreText;
            set
            {
                if (string.Equals(_knowMoreText, value, StringComparison.Ordinal)) return;
                _knowMoreText = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        public System.Windows.Input.ICommand CompleteProfileCommand => new AsyncCommand(GoToCompleteProfile);
   
        public System.Windows.Input.ICommand KnowMoreCommand => new Command(KnowMore);

        public System.Windows.Input.ICommand SkipScreenCommand => new AsyncCommand(GoToHome);
        #endregion

        #region Constructor

        public WelcomeViewModel(IUserService userService,
                                IDialogService dialogService,
                                INavigationService navigationService,
                                ILoggerService loggerService,
            ISettingsService settingsService)
            : base(dialogService, navigationService, loggerService)
        {
            _userService = userService;
            _settingsService = settingsService;
            // The collapsed state and its matching link text are set together here, and KnowMore
            // keeps them in step afterwards.
            IsKnowMore = false;
            KnowMoreText = "saber más";
        }
        #endregion

        #region Public methods

        /// <summary>
        /// A failure to load the name is logged and swallowed, so the screen still initializes
        /// without a name. IsBusy is cleared either way.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            IsBusy = true;
            try
            {
                UserName = await _userService.GetUserName();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }
            IsBusy = false;
            await base.InitializeAsync(navigationData);
        }
        #endregion

        #region Private methods

        private async Task GoToCompleteProfile()
        {
            // Settings are written before navigating, so the welcome counts as finished even if
            // the navigation fails.
            SetWelcomeFinish();
            var navigationProfile = new ProfilePremiumNavigation { IsFirstLogin = true };
            await NavigationService.NavigateToAsync<PremiumProfileViewModel>(navigationProfile);
        }

        private void SetWelcomeFinish()
        {
            _settingsService.WelcomeFinished = true;
        }

        private void KnowMore()
        {
            // Each call flips the section. The text then shows the hide label while expanded and
            // the know-more label while collapsed.
            IsKnowMore = !IsKnowMore;
            KnowMoreText = IsKnowMore ? "ocultar" : "saber más";
        }

        private async Task GoToHome()
        {
            SetWelcomeFinish();
            // Only the skip path sets FirstProfileFinished; the complete-profile path sends
            // IsFirstLogin instead.
            _settingsService.FirstProfileFinished = true;
            await NavigationService.NavigateToAsync<MainViewModel>();
        }
        #endregion
    }
}
