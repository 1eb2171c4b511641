/*
 * Backs the home screen, loading pool and plan summaries, showing start-up popups and routing the
 * user to other screens. InitializeAsync fills the pool capacity text and then the active plan
 * summary. OnAppearing runs the popup checks on every appearance and then reloads the local user.
 * That user is kept for the share-and-review popup. Water analysis and technical help are open
 * only to member users whose premium pump data is filled out. Other users get the non-premium
 * popup, and members with incomplete data are sent to their profile.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Interfaces;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.NavigationHelpers;
using FenviLix.Mobile.Services;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.Services.TechnicalHelpServices;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class HomeViewModel : ViewModelBase, IPageLifeCylceEvents
    {
        /// <summary>
        /// Supplies the local user and the popup and review decisions.
        /// </summary>
        readonly IUserService _userService;
        /// <summary>
        /// Supplies pool capacity and premium checks for the popups and for the water analysis and
        /// technical help screens.
        /// </summary>
        readonly IPremiumService _premiumService;
        /// <summary>
        /// Its IsMemberUser flag decides the pool text, IsNotMember and access to water analysis
        /// and technical help.
        /// </summary>
        readonly ISettingsService _settingsService;
        readonly IBrowser _browserService;
        readonly ITechnicalHelpService _technicalService;

        string userName;
        string homePoolCapacity;

        bool userReviewedApp;
        /// <summary>
        /// Backing field for LocalUser; it stays null until LoadUserData finds a stored user.
        /// </summary>
        User localUser;

        bool hasActivePlan;
        int activePlansCount;
        string plansDetails;

        ICommand goToAMBsCommand;
        ICommand goToWaterAnalysisCommand;
        ICommand goToTechnicalHelpCommand;
        ICommand goToProfileCommand;
        ICommand knowMoreMemberUser;
        ICommand openReviewAndShareCommand;
        ICommand appReviewCommand;
        ICommand goToSummaryPlansCommand;

        #region Properties

        /// <summary>
        /// The setter, like the other string setters here, compares ordinally, so assigning an
        /// identical string raises no PropertyChanged.
        /// </summary>
        public string UserName
        {
            get => userName;
            set
            {
                if (string.Equals(userName, value, StringComparison.Ordinal))
                {
                    return;
                }

                userName = value;
                OnPropertyChanged();
            }
        }

        public string HomePoolCapacity
        {
            get => homePoolCapacity;
            set
            {
                if (string.Equals(homePoolCapacity, value, StringComparison.Ordinal))
                {
                    return;
                }

                homePoolCapacity = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read from settings on each get with no backing field; nothing in this class raises a
        /// change notification for it.
        /// </summary>
        public bool IsNotMember => !_settingsService.IsMemberUser;

        public bool UserReviewedApp
        {
            get => userReviewedApp;
            set
            {
                if (userReviewedApp == value)
                {
                    return;
                }

                userReviewedApp = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Private, so views cannot bind to it; it is handed as navigation data to the
        /// share-and-review popup.
        /// </summary>
        User LocalUser
        {
            get => localUser;
            set
            {
                if (Equals(localUser, value))
                {
                    return;
                }

                localUser = value;
                OnPropertyChanged();
            }
        }

        public bool HasActivePlan
        {
            get => hasActivePlan;
            set
            {
                if (hasActivePlan == value)
                {
                    return;
                }

                hasActivePlan = value;
                OnPropertyChanged();
            }
        }

        public int ActivePlansCount
        {
            get => activePlansCount;
            set
            {
                if (activePlansCount == value)
                {
                    return;
                }

                activePlansCount = value;
                OnPropertyChanged();
            }
        }

        public string PlansDetails
        {
            get => plansDetails;
            set
            {
                if (string.Equals(plansDetails, value, StringComparison.Ordinal))
                {
                    return;
                }

                plansDetails = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// The command properties have private setters; each is assigned once in the constructor.
        /// </summary>
        public ICommand GoToAMBsCommand
        {
            get => goToAMBsCommand;
            private set
            {
                if (Equals(goToAMBsCommand, value))
                {
                    return;
                }

                goToAMBsCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand GoToWaterAnalysisCommand
        {
            get => goToWaterAnalysisCommand;
            private set
            {
                if (Equals(goToWaterAnalysisCommand, value))
                {
                    return;
                }

                goToWaterAnalysisCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand GoToTechnicalHelpCommand
        {
            get => goToTechnicalHelpCommand;
            private set
            {
                if (Equals(goToTechnicalHelpCommand, value))
                {
                    return;
                }

                goToTechnicalHelpCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand GoToProfileCommand
        {
            get => goToProfileCommand;
            private set
            {
                if (Equals(goToProfileCommand, value))
                {
                    return;
                }

                goToProfileCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand KnowMoreMemberUser
        {
            get => knowMoreMemberUser;
            private set
            {
                if (Equals(knowMoreMemberUser, value))
                {
                    return;
                }

                knowMoreMemberUser = value;
                OnPropertyChanged();
            }
        }

        public ICommand OpenReviewAndShareCommand
        {
            get => openReviewAndShareCommand;
            private set
            {
                if (Equals(openReviewAndShareCommand, value))
                {
                    return;
                }

                openReviewAndShareCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand AppReviewCommand
        {
            get => appReviewCommand;
            private set
            {
                if (Equals(appReviewCommand, value))
                {
                    return;
                }

                appReviewCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand GoToSummaryPlansCommand
        {
            get => goToSummaryPlansCommand;
            private set
            {
                if (Equals(goToSummaryPlansCommand, value))
                {
                    return;
                }

                goToSummaryPlansCommand = value;
                OnPropertyChanged();
            }
        }
        #endregion Commands

        public HomeViewModel
        (
            IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService,
            ISettingsService settingsService,
            IUserService userService,
            IPremiumService premiumService,
            IBrowser browserService,
            ITechnicalHelpService technicalService
        )
        : base(dialogService, navigationService, loggerService)
        {
            _userService = userService;
            _premiumService = premiumService;
            _settingsService = settingsService;
            _browserService = browserService;
            _technicalService = technicalService;

            #region Commands
            // Four commands wrap their task-returning methods in AsyncCommand. The three built
            // with Command wrap an async lambda, which becomes an async void delegate, so those
            // commands return before their task completes.
            GoToAMBsCommand = new AsyncCommand(GoToAmbsScreen);
            GoToWaterAnalysisCommand = new AsyncCommand(GoToWaterAnalysis);
            GoToTechnicalHelpCommand = new AsyncCommand(GoToTechnicalHep);
            GoToProfileCommand = new AsyncCommand(GoToProfile);
            KnowMoreMemberUser = new Command(async () => await GoToKnowMore());
            OpenReviewAndShareCommand = new Command(async () => await GoToReviewAndShareScreen());
            AppReviewCommand = new Command(async () => await DoAppReview());
            GoToSummaryPlansCommand = new AsyncCommand(GoToPlans);

            #endregion
        }

        /// <summary>
        /// Runs SetPoolInfo before LoadPlansInfo. If SetPoolInfo throws, plan loading is skipped,
        /// and the error is logged but not shown. IsBusy is cleared before the base initialisation
        /// runs, and that runs even after a failure.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            IsBusy = true;
            try
            {
                await SetPoolInfo();
                await LoadPlansInfo();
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

        /// <summary>
        /// HasActivePlan is cleared first, so a null or empty plan list leaves it false. With three
        /// plans, ActivePlansCount becomes 3 and PlansDetails is HomePlansCountMany formatted with
        /// 3. With one plan, the singular resource is used.
        /// </summary>
        private async Task LoadPlansInfo()
        {
            HasActivePlan = false;

            var plans = await _technicalService.GetActivePlans();
            if (plans != null && plans.Count > 0)
            {
                HasActivePlan = true;
                ActivePlansCount = plans.Count;

                PlansDetails = ActivePlansCount > 1
                    ? string.Format(Resources.HomePlansCountMany, ActivePlansCount)
                    : string.Format(Resources.HomePlansCountSingular, ActivePlansCount);
            }
        }

        /// <summary>
        /// Members see their pool capacity, which is interpolated with the current culture's number
        /// format. Other users see a prompt to enter their pool data.
        /// </summary>
        async Task SetPoolInfo()
        {
            if (_settingsService.IsMemberUser)
            {
                // Fetched on each initialisation rather than cached here.
                double capacity = await _premiumService.GetPoolCapacity();
                HomePoolCapacity = $"Mi Piscina de {capacity} m3. ";
            }
            else
            {
                HomePoolCapacity = "Introduce los datos de tu piscina >";
            }
        }

        /// <summary>
        /// When no local user is stored, UserName and UserReviewedApp keep whatever values they
        /// already had.
        /// </summary>
        async Task LoadUserData()
        {
            LocalUser = await _userService.GetLocalUser();
            if (LocalUser != null)
            {
                UserName = LocalUser.Name;
                UserReviewedApp = LocalUser.ReviewedApp;
            }
        }

        /// <summary>
        /// The alert is awaited first, and the profile screen is opened however it was dismissed.
        /// </summary>
        async Task ShowIncompletedPremiumMessage()
        {
            await DialogService.ShowAlertAsync(
                Resources.HomeIncompletePremiumMessage, "",
                Resources.HomeIncompletePremiumGoToMyProfile);
            await GoToProfile();
        }

        #region Popup Messages

        /// <summary>
        /// Shows at most one popup per appearance, in priority order: newsletter confirmation, then
        /// review reminder, then the old-pool message. A lower-priority check is not queried once
        /// an earlier one returns true. Any failure is logged and the chain stops.
        /// </summary>
        async Task CheckAndShowInitialMessages()
        {
            IsBusy = true;

            try
            {
                if (await ShowNewsletterConfirmation())
                {
                    await GoToNewsletterConfirmation();
                }
                else
                {
                    if (await ShowCheckReviewApp())
                    {
                        await GoToReviewScreen();
                    }
                    else
                    {
                        if (await ShowOwnerWithOldPoolMessage())
                        {
                            await GoToOwnersWithOldPoolScreen();
                        }
                    }
                }

            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task<bool> ShowNewsletterConfirmation()
            => await _userService.ShowNewsletterConfirmation();

        async Task<bool> ShowCheckReviewApp()
            => await _userService.ShowReviewAppMessage();

        async Task<bool> ShowOwnerWithOldPoolMessage()
            => await _premiumService.ShowOwnersWithOldPoolMessage();
        #endregion

        #region Review

        /// <summary>
        /// Opens the store review page first and then marks the app as reviewed. If opening the
        /// browser throws, the update is not reached. UserReviewedApp is not changed here; it
        /// changes only when LoadUserData next reloads the user.
        /// </summary>
        async Task DoAppReview()
        {
            await OpenExternalAppReview();
            await UpdateUserAppReview();
        }

        async Task OpenExternalAppReview()
        {
            // The URL comes from the user service, which picks it by platform.
            string url = _userService.GetUrlForReviewByPlatform();

            // External launch mode hands the URL to the system browser or app instead of an in-app
            // browser.
            await _browserService.OpenAsync(url, Xamarin.Essentials.BrowserLaunchMode.External);
        }

        /// <summary>
        /// Failures are logged and swallowed, so the review command still completes normally.
        /// </summary>
        async Task UpdateUserAppReview()
        {
            try
            {
                await _userService.UpdateAppReviewed(true);
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }
        }
        #endregion

        #region Navigation

        async Task GoToKnowMore()
        {
            await NavigationService.NavigateToAsync<OnBoardingMemberToolsDetailViewModel>();
        }

        async Task GoToAmbsScreen()
        {
            await NavigationService.NavigateToAsync<AmbHomeViewModel>();
        }

        /// <summary>
        /// The drain pump check runs only for members. A member with incomplete data gets the alert
        /// and is then sent to the profile.
        /// </summary>
        async Task GoToWaterAnalysis()
        {
            if (_settingsService.IsMemberUser)
            {
                if (!await _premiumService.HasPremiumDrainPumpFilledOut())
                {
                    await ShowIncompletedPremiumMessage();
                }
                else
                {
                    await NavigationService.NavigateToAsync<WaterAnalysisHomeViewModel>();
                }
            }
            else
            {
                await ShowNonPremiumMessage();
            }
        }

        /// <summary>
        /// Uses the same member and drain pump gating as GoToWaterAnalysis. The navigation data
        /// asks the technical help screen to hide its back tab title.
        /// </summary>
        async Task GoToTechnicalHep()
        {
            if (_settingsService.IsMemberUser)
            {
                if (!await _premiumService.HasPremiumDrainPumpFilledOut())
                {
                    await ShowIncompletedPremiumMessage();
                }
                else
                {
                    var data = new TechnicalHelpNavigationData { HiddenBackTabTitle = true };
                    await NavigationService.NavigateToAsync<TechnicalHelpViewModel>(data);
                }
            }
            else
            {
                await ShowNonPremiumMessage();
            }
        }

        async Task ShowNonPremiumMessage()
        {
            await NavigationService.NavigateToPopupAsync<NonPremiumUserMessageViewModel>(true);
        }

        async Task GoToProfile()
        {
            // Opens the premium profile restricted to pool data, with its tab title hidden.
            var data = new ProfilePremiumNavigation
            {
                IsOnlyPoolData = true,
                HiddenTabTitle = true
            };
            await NavigationService.NavigateToAsync<PremiumProfileViewModel>(data);
        }

        async Task GoToReviewScreen()
        {
            await NavigationService.NavigateToPopupAsync<ReviewReminderViewModel>(true);
        }

        async Task GoToReviewAndShareScreen()
        {
            // LocalUser is null if LoadUserData has not run yet or found no stored user.
            await NavigationService.NavigateToPopupAsync<ShareAndReviewViewModel>(LocalUser, true);
        }

        async Task GoToNewsletterConfirmation()
        {
            await NavigationService.NavigateToPopupAsync<NewsletterConfirmationViewModel>(true);
        }

        async Task GoToOwnersWithOldPoolScreen()
        {
            await NavigationService.NavigateToPopupAsync<OwnersWithOldPoolsMessageViewModel>(true);
        }

        async Task GoToPlans()
        {
            await NavigationService.NavigateToAsync<TechnicalHelp.SuscriptionsSummaryViewModel>();
        }

        #endregion


        #region LifeCycle
        /// <summary>
        /// The popup chain is awaited before the user data loads, so LocalUser and UserName refresh
        /// only after any popup call returns.
        /// </summary>
        public async Task OnAppearing()
        {
            await CheckAndShowInitialMessages();

            await LoadUserData();
        }

        /// <summary>
        /// Present to satisfy IPageLifeCylceEvents; nothing is released or stopped here.
        /// </summary>
        public void OnDisappearing()
        {
        }
        #endregion
    }
}
