/*
 * Holds five navigation commands created once in the constructor, a title that navigation data may
 * blank, and a non-premium flag refreshed from settings on each InitializeAsync. The contact
 * command is the only one with logic: it asks the technical help service for the
 * schedule-attendance plan and opens either the contact screen or a modal info screen, depending
 * on whether the plan is active. Its failures become a no-connection or a generic error message,
 * and IsBusy covers the wait. Every other command pushes one screen, the profile one with fixed
 * navigation options.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.CustomExceptions;
using FenviLix.Mobile.Models.NavigationHelpers;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.Services.TechnicalHelpServices;
using FenviLix.Mobile.ViewModels.TechnicalHelp;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;


namespace FenviLix.Mobile.ViewModels
{
    /// <summary>
    /// Help hub: entry points for the help board, technician contact, shop, service requests and
    /// profile.
    /// </summary>
    public class TechnicalHelpViewModel : ViewModelBase
    {
        /// <summary>
        /// Used only by the contact command to fetch the schedule-attendance plan.
        /// </summary>
        private readonly ITechnicalHelpService _technicalService;
        /// <summary>
        /// Read only for the member flag; nothing is written back to settings.
        /// </summary>
        private readonly ISettingsService _settingService;
        private string _title;
        /// <summary>
        /// Stored as the inverse of the member flag, so a binding can show non-premium content
        /// without a converter.
        /// </summary>
        private bool _isNotPremium;

        private ICommand _goToHelp;
        private ICommand _goToContact;
        private ICommand _goToProductRequest;
        private ICommand _goToBudgetRequest;
        private ICommand _goToMyProfileCommand;


        #region Props

        public bool IsNotPremium
        {
            get { return _isNotPremium; }
            set
            {
                // The equality check skips PropertyChanged when the value is unchanged, so
                // re-initialising a screen whose status did not change raises no event.
                if (_isNotPremium == value)
                    return;

                _isNotPremium = value;
                OnPropertyChanged(nameof(IsNotPremium));
            }
        }
        public string Title
        {
            get { return _title; }
            set
            {
                // Ordinal comparison treats two nulls as equal and compares case-sensitively, so
                // clearing an already empty title raises no event.
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;

                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }


        /// <summary>
        /// Each command property has a private setter and is assigned only once, in the
        /// constructor, so bindings see a single instance for the view model's lifetime.
        /// </summary>
        public ICommand GoToHelp
        {
            get => _goToHelp;
            private set
            {
                if (Equals(_goToHelp, value))
                    return;
                _goToHelp = value;
                OnPropertyChanged(nameof(GoToHelp));
            }
        }


        public ICommand GoToContact
        {
            get => _goToContact;
            private set
            {
                if (Equals(_goToContact, value))
                    return;
                _goToContact = value;
                OnPropertyChanged(nameof(GoToContact));
            }
        }

        public ICommand GoToProductRequest
        {
            get => _goToProductRequest;
            private set
            {
                if (Equals(_goToProductRequest, value))
                    return;
                _goToProductRequest = value;
                OnPropertyChanged(nameof(GoToProductRequest));
            }
        }

        public ICommand GoToBudgetRequest
        {
            get => _goToBudgetRequest;
            private set
            {
                if (Equals(_goToBudgetRequest, value))
                    return;
                _goToBudgetRequest = value;
                OnPropertyChanged(nameof(GoToBudgetRequest));
            }
        }

        public ICommand GoToMyProfileCommand
        {
            get { return _goToMyProfileCommand; }
            private set
            {
                if (Equals(_goToMyProfileCommand, value))
                    return;
                _goToMyProfileCommand = value;
                OnPropertyChanged(nameof(GoToMyProfileCommand));
            }
        }
        #endregion Props

        public TechnicalHelpViewModel(
            IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService,
            ITechnicalHelpService technicalService, ISettingsService settingService) : base(dialogService, navigationService,
            loggerService)
        {
            _technicalService = technicalService;
            _settingService = settingService;
            GoToHelp = new AsyncCommand(GoToHelpAsync);
            GoToContact = new AsyncCommand(GoToScheduledAttendanceAsync);
            GoToProductRequest = new AsyncCommand(GoToProductRequestAsync);
            GoToBudgetRequest = new AsyncCommand(GoToBudgetRequestAsync);
            GoToMyProfileCommand = new AsyncCommand(GoToMyProfile);
            // Default title; navigation data may clear it afterwards.
            Title = Resources.TechnicalHelpPageTitle;
        }

        /// <summary>
        /// Data of any other type, or with HiddenBackTabTitle false, leaves the default title from
        /// the constructor in place.
        /// </summary>
        public override void OnNavigationData(object navigationData)
        {
            // An empty title is used when the caller asks to hide the back tab's title.
            if (navigationData is TechnicalHelpNavigationData navigation && navigation.HiddenBackTabTitle)
                Title = string.Empty;


            base.OnNavigationData(navigationData);
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // Premium status is read from settings on every initialisation, so a change takes
            // effect the next time the screen is initialised.
            CheckIsPremiumUser();
            await base.InitializeAsync(navigationData);
        }

        private void CheckIsPremiumUser()
        {
            // For example, IsMemberUser true gives IsNotPremium false, and IsMemberUser false
            // gives IsNotPremium true.
            IsNotPremium = !_settingService.IsMemberUser;
        }

        private async Task GoToHelpAsync()
        {
            await NavigationService.NavigateToAsync<HelpBoardViewModel>();
        }

        private async Task GoToScheduledAttendanceAsync()
        {
            // Set before the service call so the screen shows as busy while the plan is fetched.
            IsBusy = true;

            try
            {
                // The plan is fetched each time contact is requested; only an active plan opens
                // the contact screen, otherwise plan information is shown as a modal.
                var schedulePlan = await _technicalService.GetScheduleAttendancePlan();
                // A null result would throw here and be reported through the generic error
                // message.
                if (schedulePlan.IsActive)
                    await NavigationService.NavigateToAsync<ScheduleAttendanceContactViewModel>();
                else
                {
                    // A non-active plan is shown modally, so closing it returns to this hub rather
                    // than continuing a push stack.
                    await NavigationService.NavigateToModalAsync<ScheduledAttendancePlanInfoViewModel>();
                }
            }
            catch (NotInternetConnectionException ex)
            {
                LoggerService.LogError(ex);
                // This clause comes before the general one, so a lost connection gets its own
                // message instead of the generic one.
                await ShowNoInternetConnectionErrorMessage(ex.Message);
                // The finally block still runs after this return, so IsBusy is reset on every
                // path.
                return;
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex);
                // The exception's own message is passed on, so the user sees whatever text the
                // failing call produced.
                await ShowGenericErrorMessage(ex.Message);
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task GoToMyProfile()
        {
            // Opens the full profile, not only the pool data, and not as a first login, with the
            // tab title hidden.
            var navigation = new ProfilePremiumNavigation()
            {
                IsFirstLogin = false,
                IsOnlyPoolData = false,
                HiddenTabTitle = true
            };

            // Passes the navigation object as navigation data, which the profile screen reads to
            // choose its mode.
            await NavigationService.NavigateToAsync<PremiumProfileViewModel>(navigation);
        }

        private async Task GoToProductRequestAsync()
        {
            // Pushed with no navigation data; the shop screen rebuilds its fixed lists in its own
            // navigation handler.
            await NavigationService.NavigateToAsync<ProductsShopViewModel>();
        }

        private async Task GoToBudgetRequestAsync()
        {
            // Also pushed with no navigation data, like the other plain commands.
            await NavigationService.NavigateToAsync<PoolServicesViewModel>();
        }
    }
}
