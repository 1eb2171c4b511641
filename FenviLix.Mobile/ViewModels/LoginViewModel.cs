/*
 * Backs the sign-in screen. The user must accept the legal warning through a terms popup before
 * sign-in goes on. Then the email is trimmed, and the user name and email are validated. An
 * unknown email creates a new user, registers for push notifications and opens the welcome screen.
 * A known email loads the user data and premium profile, makes sure push registration exists and
 * opens the main screen. Initialisation clears the local profile first.
 */
using FenviLix.Mobile.Models.Api;
using FenviLix.Mobile.Services;
using FenviLix.Mobile.Services.Authentication;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.Validations;
using FenviLix.Mobile.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Services.PushNotifications;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Validation rules are attached in AddValidations; the Value holds the typed text.
        /// </summary>
        ValidatableObject<string> _userName = new ValidatableObject<string>();
        public ValidatableObject<string> UserName
        {
            get => _userName;
            set
            {
                if (Equals(_userName, value))
                    return;

                _userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        ValidatableObject<string> _email = new ValidatableObject<string>();
        public ValidatableObject<string> Email
        {
            get => _email;
            set
            {
                if (Equals(_email, value))
                    return;
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        bool _isLegalWarningConfirmed;
        public bool IsLegalWarningConfirmed
        {
            get => _isLegalWarningConfirmed;
            set
            {
                if (_isLegalWarningConfirmed == value)
                    return;

                // LegalWarningTapCommand is notified too, because its getter builds a new command
                // on each read, so bindings pick up a fresh instance. NewsletterTapCommand is
                // handled the same way below.
                _isLegalWarningConfirmed = value;
                OnPropertyChanged(nameof(LegalWarningTapCommand));
                OnPropertyChanged(nameof(IsLegalWarningConfirmed));
            }
        }

        bool isNewsletterConfirmed;
        public bool IsNewsletterConfirmed
        {
            get => isNewsletterConfirmed;
            set
            {
                if (isNewsletterConfirmed == value)
                    return;

                isNewsletterConfirmed = value;
                OnPropertyChanged(nameof(NewsletterTapCommand));
                OnPropertyChanged(nameof(IsNewsletterConfirmed));
            }
        }

        #endregion
        #region Commands

        /// <summary>
        /// These command properties build a new instance on every read.
        /// </summary>
        public ICommand SignInCommand => new AsyncCommand(SignInAsync);

        public ICommand ViewLoginLegalWarningCommand => new AsyncCommand(ViewLegalWarning);

        public ICommand LegalWarningTapCommand => new Command(() => ChangeLegalWarningConfirmation());

        public ICommand NewsletterTapCommand => new Command(() => ChangeNewsletterConfirmation());

        #endregion

        readonly IUserService _userService;
        readonly IAuthenticationService _authenticationService;
        readonly IPremiumService _premiumService;
        readonly IAnalyticsService _analyticsService;
        readonly ISettingsService _settingsService;
        readonly IPushNotificationsService _pushNotificationService;

        public LoginViewModel(
            IUserService userService,
            IAuthenticationService authenticationService,
            IPremiumService premiumService,
            IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService,
            IAnalyticsService analyticsService,
            ISettingsService settingsService,
            IPushNotificationsService pushNotificationService) : base(dialogService, navigationService, loggerService)
        {
            _userService = userService;
            _authenticationService = authenticationService;
            _premiumService = premiumService;
            _analyticsService = analyticsService;
            _settingsService = settingsService;
            _pushNotificationService = pushNotificationService;

            // The backing fields already start false, so these setters return early and raise no
            // events.
            IsLegalWarningConfirmed = false;
            IsNewsletterConfirmed = false;

            AddValidations();
        }

        #region Lifecycle

        /// <summary>
        /// Clears any stored local profile before the screen is used. A failure is logged and
        /// initialisation still completes.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            IsBusy = true;
            try
            {
                await _authenticationService.CleanLocalProfile();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }
            finally
            {
                IsBusy = false;
            }
            await base.InitializeAsync(navigationData);
        }
        #endregion

        void ChangeLegalWarningConfirmation() =>
            IsLegalWarningConfirmed = !IsLegalWarningConfirmed;

        void ChangeNewsletterConfirmation() =>
            IsNewsletterConfirmed = !IsNewsletterConfirmed;

        /// <summary>
        /// Without the legal warning accepted, only the terms popup is shown, and this call ends
        /// without signing in. The user has to tap sign in again once the decision sets the flag.
        /// Any exception is logged and its message shown in an error alert.
        /// </summary>
        async Task SignInAsync()
        {
            IsBusy = true;

            try
            {
                if (!IsLegalWarningConfirmed)
                {
                    await ShowLegalWarningConfimationMessage();
                }
                else
                {
                    if (Email.Value != null && !string.IsNullOrWhiteSpace(Email.Value))
                    {
                        Email.Value = Email.Value.Trim();
                    }

                    if (Validate())
                    {
                        await DoLogin();

                        // Reached only when DoLogin returns without throwing.
                        RegisterAnalytics();
                    }
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
                LoggerService.LogError(e);
                await DialogService.ShowAlertAsync(e.Message, Resources.GeneralDialogErrorTitle, Resources.GeneralOkButton);
            }
            finally
            {
                IsBusy = false;
            }
        }

        #region Login

        async Task DoLogin()
        {
            // The branch is chosen by whether the email already exists on the server. The typed
            // user name is used only on the create branch.
            if (!await IsExistUserMail(Email.Value))
            {
                await CreateUserAsync();
                await _pushNotificationService.RegisterForRemoteNotifictionAsync();
                await GoToWelcomeView();
            }
            else
            {
                await _userService.GetAndSaveUserData(Email.Value);
                // UserId is read from settings only after GetAndSaveUserData has completed.
                await _premiumService.GetAndSavePremiumProfile(_settingsService.UserId.ToString());
                await _pushNotificationService.EnsureRegistration();
                await GoToMainView();
            }
        }
        
        /// <summary>
        /// An analytics failure is logged with a tag naming this view model and the step, and it
        /// never reaches the user.
        /// </summary>
        void RegisterAnalytics()
        {
            try
            {
                _analyticsService.RegisterSigninEvent();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e, new Dictionary<string, string> { { nameof(LoginViewModel), "Register Analytics" } });
            }
        }

        #region Pop-ups

        async Task ShowLegalWarningConfimationMessage()
        {
            if (!IsLegalWarningConfirmed)
            {
                // The popup's boolean result is passed to TermsAndConditionsDecision, so declining
                // sets the flag back to false.
                await NavigationService.NavigateToPopupWithResultAsync<TermsAndConditionsViewModel, bool>((decision) => TermsAndConditionsDecision(decision));
            }
        }

        void TermsAndConditionsDecision(bool decision) => IsLegalWarningConfirmed = decision;

        #endregion

        async Task<bool> IsExistUserMail(string email) => await _userService.IsExistUser(email);

        async Task CreateUserAsync()
        {
            // NewsletterAccepted carries the toggle state at the moment of sign-in.
            var user = new UserRequest
            {
                Name = UserName.Value,
                Email = Email.Value,
                NewsletterAccepted = IsNewsletterConfirmed
            };

            await _userService.CreateUserAsync(user);
        }
        #endregion

        #region Navigation

        /// <summary>
        /// This method and GoToMainView set IsBusy around navigation; SignInAsync's finally block
        /// clears it again afterward.
        /// </summary>
        async Task GoToWelcomeView()
        {
            IsBusy = true;
            await NavigationService.NavigateToAsync<WelcomeViewModel>();
            IsBusy = false;
        }

        async Task GoToMainView()
        {
            IsBusy = true;
            await NavigationService.NavigateToAsync<MainViewModel>();
            IsBusy = false;
        }

        async Task ViewLegalWarning()
        {
            await NavigationService.NavigateToPopupAsync<LegalWarningViewModel>(true);
        }
        #endregion

        #region Validations
        /// <summary>
        /// Email gets two rules, a non-empty check and a format check, so both must pass.
        /// </summary>
        void AddValidations()
        {
            UserName.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = "Username should not be empty",
            });
            Email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Email should not be empty" });
            Email.Validations.Add(new EmailRule());
        }

        /// <summary>
        /// Both fields are validated before combining, so each shows its own messages even when the
        /// first is invalid.
        /// </summary>
        bool Validate()
        {
            bool isValidUserName = UserName.Validate();
            bool isValidEmail = Email.Validate();

            return isValidUserName && isValidEmail;
        }
        #endregion
    }
}
