/*
 * Navigates between pages by looking up the page type registered for a view model type, creating
 * the page, and binding a resolved view model to it. CreateAndBindPage is the shared first step:
 * it creates the page, sets the view model as BindingContext and passes the navigation parameter
 * to OnNavigationData. Callers then place the page on one of three stacks: the
 * CustomNavigationPage stack, the modal stack or the popup stack. They call InitializeAsync after
 * a page is pushed, except for popups, which are initialized before being shown. InitializeAsync
 * picks the first screen from the authentication state and the settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using FenviLix.Mobile.Controls;
using FenviLix.Mobile.Services.Authentication;
using FenviLix.Mobile.Services.PushNotifications;
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.ViewModels;
using FenviLix.Mobile.ViewModels.Base;
using FenviLix.Mobile.Views;
using Xamarin.Forms;
using HelpBoardPlanInfoPage = FenviLix.Mobile.Views.TechnicalHelp.HelpBoardPlanInfoPage;
using ScheduledAttendancePlanInfoPage = FenviLix.Mobile.Views.TechnicalHelp.ScheduledAttendancePlanInfoPage;
using SuscriptionDetailsPage = FenviLix.Mobile.Views.TechnicalHelp.SuscriptionDetailsPage;
using SuscriptionsSummaryPage = FenviLix.Mobile.Views.TechnicalHelp.SuscriptionsSummaryPage;
using HelpBoardPlanInfoViewModel = FenviLix.Mobile.ViewModels.TechnicalHelp.HelpBoardPlanInfoViewModel;
using ScheduledAttendancePlanInfoViewModel = FenviLix.Mobile.ViewModels.TechnicalHelp.ScheduledAttendancePlanInfoViewModel;
using SuscriptionDetailsViewModel = FenviLix.Mobile.ViewModels.TechnicalHelp.SuscriptionDetailsViewModel;
using SuscriptionsSummaryViewModel = FenviLix.Mobile.ViewModels.TechnicalHelp.SuscriptionsSummaryViewModel;

namespace FenviLix.Mobile.Services.Navigation
{
    public class NavigationService : INavigationService
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IAnalyticsService _analyticsService;
        private readonly ISettingsService _settingsService;
        private readonly IPushNotificationsService _pushNotificationService;
        /// <summary>
        /// Keys are view model types and values are page types. The table is filled once in the
        /// constructor, and a view model with no entry makes every navigation to it throw.
        /// </summary>
        protected readonly Dictionary<Type, Type> _mappings;

        /// <summary>
        /// Navigates to a view based on the mappings of viewModels and Views that this service have.
        /// </summary>
        /// <typeparam name="TViewModel">The type of viewModel whose related view is going to be loaded</typeparam>
        /// <param name="parameter">parameter to execute initialization in the loaded view</param>
        /// <returns>an awaitable task</returns>
        public Task NavigateToModalAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return InternalNavigateToModalAsync(typeof(TViewModel), parameter);
        }

        /// <summary>
        /// Navigates to a view based on the mappings of viewModels and Views that this service have.
        /// </summary>
        /// <typeparam name="TViewModel">The type of viewModel whose related view is going to be loaded</typeparam>
        /// <returns>an awaitable task</returns>
        public Task NavigateToModalAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return InternalNavigateToModalAsync(typeof(TViewModel), null);
        }

        /// <summary>
        /// The result callback is attached only after the page has been pushed and its
        /// InitializeAsync has finished, so it is not yet set while the view model initializes.
        /// </summary>
        public async Task NavigateToModalWithResultAsync<TViewModel, T>(Action<T> OnResultAction, object parameter) where TViewModel : ViewModelWithResult<T>
        {
            var pageCreated = await InternalNavigateToModalAsync(typeof(TViewModel), parameter);
            var viewModel = pageCreated.BindingContext as ViewModelWithResult<T>;
            viewModel.OnResultAction = OnResultAction;
        }


        /// <summary>
        /// Returns the created page so callers such as the result variant can reach its view model
        /// through BindingContext.
        /// </summary>
        protected virtual async Task<Page> InternalNavigateToModalAsync(Type viewModelType, object parameter)
        {
            var page = CreateAndBindPage(viewModelType, parameter);

            //Agregar la página (no para el base)
            var navigationPage = Application.Current.MainPage as CustomNavigationPage;
            // When the main page is not a CustomNavigationPage, the page is not shown at all. It
            // is still initialized and returned.
            if (navigationPage != null)
            {
                await navigationPage.Navigation.PushModalAsync(page);
            }

            await (page.BindingContext as ViewModelBase).InitializeAsync(parameter);

            return page;
        }


        public async Task PopModalAsync()
        {
            var navigationPage = Application.Current.MainPage as CustomNavigationPage;
            // Pops the top modal page with animation; it relies on the main page being a
            // CustomNavigationPage.
            await navigationPage.Navigation.PopModalAsync(true); //AWAIT IS IMPORTANT
        }




        #region PopUps

        /// <summary>
        /// Shorthand for the parameterised overload, with no navigation parameter.
        /// </summary>
        public Task NavigateToPopupAsync<TViewModel>(bool animate) where TViewModel : ViewModelBase
        {
            return NavigateToPopupAsync<TViewModel>(null, animate);
        }

        public async Task NavigateToPopupAsync<TViewModel>(object parameter,bool animate) where TViewModel : ViewModelBase
        {
            var page = CreateAndBindPage(typeof(TViewModel), parameter);

            // Unlike regular and modal navigation, a popup's view model is initialized before the
            // popup is displayed.
            await (page.BindingContext as ViewModelBase).InitializeAsync(parameter);


            // The type check comes after initialization, so a view model mapped to a non-popup
            // page has already run InitializeAsync when the ArgumentException is thrown.
            if (page is PopupPage)
            {
                await PopupNavigation.Instance.PushAsync(page as PopupPage, animate);
            }
            else
            {
                throw new ArgumentException($"The type ${typeof(TViewModel)} its not a PopupPage type");
            }
        }

        /// <summary>
        /// Always pushes with animation and without a parameter. The callback is set only after the
        /// popup is on screen and initialized.
        /// </summary>
        public async Task NavigateToPopupWithResultAsync<TViewModel, T>(Action<T> OnResultAction) where TViewModel : ViewModelWithResult<T>
        {
            var page = CreateAndBindPage(typeof(TViewModel), null);
            await (page.BindingContext as ViewModelBase).InitializeAsync(null);

            if (page is PopupPage)
            {
                await PopupNavigation.Instance.PushAsync(page as PopupPage,true);
            }
            else
            {
                throw new ArgumentException($"The type ${typeof(TViewModel)} its not a PopupPage type");
            }
            var viewModel = page.BindingContext as ViewModelWithResult<T>;
            viewModel.OnResultAction = OnResultAction;
        }

        public async Task RemovePopUpFromBackStackAsync()
        {
            // Pops only when a popup is open, so calling this with an empty popup stack does
            // nothing.
            if (PopupNavigation.Instance.PopupStack != null && PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }
        #endregion


        protected Application CurrentApplication
        {
            get { return Application.Current; }
        }

        /// <summary>
        /// The view model to page table is built here, so it is complete before any navigation call
        /// can use it.
        /// </summary>
        public NavigationService(IAuthenticationService authenticationService,IAnalyticsService analyticsService, ISettingsService settingsService, IPushNotificationsService pushNotificationService)
        {
            _authenticationService = authenticationService;
            _analyticsService = analyticsService;
            _settingsService = settingsService;
            _pushNotificationService = pushNotificationService;
            _mappings = new Dictionary<Type, Type>();

            CreatePageViewModelMappings();
        }

        public async Task InitializeAsync(object parameter = null)
        {
            // Authenticated users get their push registration ensured first, and then go to either
            // the welcome flow or the main screen. Everyone else lands on the login screen.
            if (await _authenticationService.IsAuthenticatedAndValidUser())
            {
                await _pushNotificationService.EnsureRegistration();

                // The parameter is forwarded only to the main screen; welcome and login always
                // start with none.
                if (_settingsService.WelcomeFinished == false)
                    await NavigateToAsync<WelcomeViewModel>();
                else
                {
                    _settingsService.FirstProfileFinished = true; //Obligamos a que lo sea true
                    await NavigateToAsync<MainViewModel>(parameter);
                }
            }
            else
            {
                await NavigateToAsync<LoginViewModel>();
            }
        }




        public Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), null);
        }

        public Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter);
        }

        public Task NavigateToAsync(Type viewModelType)
        {
            return InternalNavigateToAsync(viewModelType, null);
        }

        public Task NavigateToAsync(Type viewModelType, object parameter)
        {
            return InternalNavigateToAsync(viewModelType, parameter);
        }

        public async Task NavigateBackAsync()
        {
            var navigationPage = Application.Current.MainPage as CustomNavigationPage;
            // Pops the current page without animation; it relies on the main page being a
            // CustomNavigationPage.
            await navigationPage.Navigation.PopAsync(false);
        }

        public virtual Task RemoveLastFromBackStackAsync()
        {
            var mainPage = Application.Current.MainPage as CustomNavigationPage;

            // With no navigation page, or only one page on its stack, nothing is removed. For a
            // stack [A, B, C], Count is 3, so index 3 - 2 = 1 removes B and leaves [A, C].
            if (mainPage != null && mainPage.Navigation.NavigationStack.Count > 1)
            {
                // Removes the page under the one shown, which stays on screen.
                mainPage.Navigation.RemovePage(
                    mainPage.Navigation.NavigationStack[mainPage.Navigation.NavigationStack.Count - 2]);
            }

            // The work is synchronous, so an already completed task is returned.
            return Task.FromResult(true);
        }

        public Task RemoveBackStackAsync()
        {
            var mainPage = Application.Current.MainPage as CustomNavigationPage;

            if (mainPage != null)
            {
                // The loop walks downward from the page below the top to the root, which keeps the
                // lower indices valid while pages are removed. For [A, B, C], i = 1 removes B and
                // i = 0 removes A, leaving only C on screen.
                for (int i = mainPage.Navigation.NavigationStack.Count - 2; i >= 0; i--)
                {
                    var page = mainPage.Navigation.NavigationStack[i];
                    mainPage.Navigation.RemovePage(page);
                }
            }

            return Task.FromResult(true);
        }



        /// <summary>
        /// Logs the navigation event first, then builds the page and, for tabbed pages, their
        /// children. It shows the page by replacing the main page or pushing onto the navigation
        /// stack, and initializes the view model last.
        /// </summary>
        protected virtual async Task InternalNavigateToAsync(Type viewModelType, object parameter)
        {
            //Registramos en el Appcenter a 
            _analyticsService.LogNavigationEvent(viewModelType);

            Page page = CreateAndBindPage(viewModelType, parameter);
            
            // Each child tab gets its own page and view model, created with no parameter and
            // initialized as it is added. The tabbed page's own parameter is used only for tab
            // selection and for its own view model.
            if (page is CustomTabbedPage)
            {
                foreach (var vmtType in ((CustomTabbedPage)page).ViewModelsSource)
                {
                    var p = CreateAndBindPage(vmtType, null);
                    ((CustomTabbedPage) page).Children.Add(p);

                    await (p.BindingContext as ViewModelBase).InitializeAsync(null);
                }

                //hacemos que vaya a la pestaña especificada
                if (parameter != null && parameter is int)
                {
                    int id = (int) parameter;
                    CustomTabbedPage tabbedPage =  page as CustomTabbedPage;
                    tabbedPage.CurrentPage = tabbedPage.Children[id];
                }
            }


            // Welcome and login pages replace the whole main page, which drops any existing
            // navigation stack. All other pages are pushed onto the current CustomNavigationPage,
            // or become the root of a new one when none is present.
            if (!(page is WelcomeView || page is LoginView))
            {
                var navigationPage = CurrentApplication.MainPage as CustomNavigationPage;
                if (navigationPage != null)
                {
                    //Si esta definida la mainpage como Navigationpage es porque estamos fuera
                    //El login o al inicio por lo que no queremos que nos cree otra!!!!!
                    await navigationPage.PushAsync(page);
                }
                else
                {
                    CurrentApplication.MainPage = new CustomNavigationPage(page);
                }
            }
            else
                CurrentApplication.MainPage = page;


            // Initialization runs after the page is shown and receives the same parameter that
            // OnNavigationData got in CreateAndBindPage.
            await (page.BindingContext as ViewModelBase).InitializeAsync(parameter);
        }

        protected Type GetPageTypeForViewModel(Type viewModelType)
        {
            // Checked explicitly so a missing registration fails with a message that names the
            // view model type.
            if (!_mappings.ContainsKey(viewModelType))
            {
                throw new KeyNotFoundException($"No map for ${viewModelType} was found on navigation mappings");
            }

            return _mappings[viewModelType];
        }

        protected Page CreateAndBindPage(Type viewModelType, object parameter)
        {
            Type pageType = GetPageTypeForViewModel(viewModelType);
            // This only happens when a null page type was registered for the view model.
            if (pageType == null)
            {
                throw new Exception($"Mapping type for {viewModelType} is not a page");
            }

            try
            {
                // Activator needs a public parameterless constructor. A type that is not a Page
                // gives null here, and the next assignment then fails inside the try.
                Page page = Activator.CreateInstance(pageType) as Page;

                //Establecer el ViewModel para la página
                ViewModelBase viewModel = Locator.Instance.Resolve(viewModelType) as ViewModelBase;

                page.BindingContext = viewModel;
                // When the resolved object is not a ViewModelBase, the binding context is null and
                // OnNavigationData is skipped.
                if (viewModel != null)
                {
                    viewModel.OnNavigationData(parameter);
                }

                return page;
            }
            catch (Exception ex)
            {
                // Every failure is rethrown as a plain Exception. Only the inner exception's
                // message is kept, or the outer one's when there is no inner exception, which
                // covers constructor errors that Activator wraps.
                throw new Exception($"Error in {viewModelType}, {(ex.InnerException ?? ex).Message}");

            }
        }

        /// <summary>
        /// Each view model type may appear once, because Dictionary.Add throws on a duplicate key
        /// and would make the constructor fail. Popup pages are registered here alongside regular
        /// pages.
        /// </summary>
        private void CreatePageViewModelMappings()
        {
            _mappings.Add(typeof(LoginViewModel), typeof(LoginView));
            _mappings.Add(typeof(MainViewModel), typeof(MainView));
            _mappings.Add(typeof(ExtendedSplashViewModel), typeof(ExtendedSplashView));
            _mappings.Add(typeof(HomeViewModel), typeof(HomeView));
            _mappings.Add(typeof(WelcomeViewModel), typeof(WelcomeView));
            _mappings.Add(typeof(PremiumProfileViewModel), typeof(PremiumProfileView));
            _mappings.Add(typeof(TechnicalHelpViewModel), typeof(TechnicalHelpView));
            _mappings.Add(typeof(WaterAnalysisHomeViewModel), typeof(WaterAnalysisHomeView));
            _mappings.Add(typeof(NotificationsViewModel), typeof(NotificationsView));
            _mappings.Add(typeof(QuestionDetailViewModel), typeof(QuestionDetailView));
            _mappings.Add(typeof(CloudyWaterRecomendationsViewModel), typeof(CloudyWaterRecomendationsView));
            _mappings.Add(typeof(WaterAnalysisIntroViewModel), typeof(WaterAnalysisIntroView));
            _mappings.Add(typeof(WaterAnalysisTakeMeasurementsViewModel), typeof(WaterAnalysisTakeMeasurementsView));
            _mappings.Add(typeof(WaterAnalysisRecomendationsViewModel), typeof(WaterAnalysisRecomendationsView));
            _mappings.Add(typeof(WaterAnalysisCongratulationsViewModel), typeof(WaterAnalysisCongratulationsView));
            _mappings.Add(typeof(AmbHomeViewModel), typeof(AmbHomeView));
            _mappings.Add(typeof(AmbListViewModel), typeof(AmbListView));
            _mappings.Add(typeof(AmbDetailViewModel), typeof(AmbDetailView));
            _mappings.Add(typeof(TechnicalCarePlansViewModel), typeof(TechnicalCarePlansView));
            _mappings.Add(typeof(TechnicalCarePlanDetailViewModel), typeof(TechnicalCarePlanDetailView));
            _mappings.Add(typeof(OnBoardingMemberViewModel), typeof(OnBoardingMemberView));
            _mappings.Add(typeof(OnBoardingMemberToolsDetailViewModel), typeof(OnBoardingMemberToolsDetailView));
            _mappings.Add(typeof(CalculatePoolCapacityViewModel), typeof(CalculatePoolCapacityView));
            _mappings.Add(typeof(TechnicalMobileContactViewModel), typeof(TechnicalMobileContactView));
            _mappings.Add(typeof(SendQuestionViewModel), typeof(SendQuestionView));
            _mappings.Add(typeof(NotificationDetailsViewModel), typeof(NotificationDetailsView));
            _mappings.Add(typeof(HelpBoardViewModel), typeof(HelpBoardPage));
            _mappings.Add(typeof(ScheduleAttendanceContactViewModel), typeof(ScheduleAttendanceContactPage));
            _mappings.Add(typeof(ProductsShopViewModel), typeof(ProductsShopPage));
            _mappings.Add(typeof(LegalWarningViewModel), typeof(LegalWarningView));
            _mappings.Add(typeof(AbmImageViewModel), typeof(AbmImageView));
            _mappings.Add(typeof(BathNotRecommendedViewModel), typeof(BathNotRecommendedView));
            _mappings.Add(typeof(PoolServicesViewModel), typeof(PoolServicesPage));
            _mappings.Add(typeof(NonPremiumUserMessageViewModel), typeof(NonPremiumUserMessageView));
            _mappings.Add(typeof(NewsletterConfirmationViewModel), typeof(NewsletterConfirmationView));
            _mappings.Add(typeof(ShareAndReviewViewModel), typeof(ShareAndReviewView));
            _mappings.Add(typeof(HelpBoardSearchViewModel), typeof(HelpBoardSearchView));
            _mappings.Add(typeof(OwnersWithOldPoolsMessageViewModel), typeof(OwnersWithOldPoolsMessageView));
            _mappings.Add(typeof(ReviewReminderViewModel), typeof(ReviewReminderView));
            _mappings.Add(typeof(OwnerWithOldPoolsViewModel), typeof(OwnerWithOldPoolsView));
            _mappings.Add(typeof(TermsAndConditionsViewModel), typeof(TermsAndConditionsPopupView));
            _mappings.Add(typeof(HelpBoardPlanInfoViewModel), typeof(HelpBoardPlanInfoPage));
            _mappings.Add(typeof(ScheduledAttendancePlanInfoViewModel), typeof(ScheduledAttendancePlanInfoPage));
            _mappings.Add(typeof(SuscriptionsSummaryViewModel), typeof(SuscriptionsSummaryPage));
            _mappings.Add(typeof(SuscriptionDetailsViewModel), typeof(SuscriptionDetailsPage));
            _mappings.Add(typeof(WelcomeAnimationViewModel), typeof(WelcomeAnimationPage));
        }
    }
}
