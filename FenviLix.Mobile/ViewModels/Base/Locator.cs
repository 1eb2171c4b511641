/*
 * Wraps an Autofac container behind a shared static instance. Build creates a fresh
 * ContainerBuilder and registers, in order, app services against their interfaces, the database,
 * Xamarin.Essentials implementations, anything the optional platform callback adds, and the view
 * models by their own types; then it builds the container. Resolve reads that container, so it
 * needs Build to have run first, and the Register overloads add to the builder that Build creates.
 * Components marked SingleInstance are shared across resolves, while the rest are created anew for
 * each resolve.
 */
using Autofac;
using FenviLix.Mobile.ViewModels.TechnicalHelp;

namespace FenviLix.Mobile.ViewModels.Base
{
    /// <summary>
    /// Holds one container and one builder; the public constructor leaves both null until Build
    /// runs.
    /// </summary>
    public class Locator
    {
        //Static
        private static readonly Locator _instance = new Locator();
        /// <summary>
        /// Created once when the type is initialized, so every caller of Instance sees the same
        /// container after Build.
        /// </summary>
        public static Locator Instance => _instance;

        //Instance
        IContainer _container;
        /// <summary>
        /// The Register overloads write to this builder, which exists only once Build has run and
        /// is replaced on each Build call.
        /// </summary>
        ContainerBuilder _containerBuilder;


        public Locator()
        {
        }
        /// <summary>
        /// Resolves T together with its constructor dependencies from the container; Autofac throws
        /// if T, or one of those dependencies, has no registration, and before Build _container is
        /// null and the call fails.
        /// </summary>
        public T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        /// <summary>
        /// Same as Resolve&lt;T&gt; but for a type known only at run time, returned as object for
        /// the caller to cast.
        /// </summary>
        public object Resolve(System.Type type)
        {
            return _container.Resolve(type);
        }

        /// <summary>
        /// Maps TImplementation to TInterface with Autofac's default lifetime, a new instance per
        /// resolve; the constraint makes the compiler reject an implementation that does not derive
        /// from the interface.
        /// </summary>
        public void Register<TInterface, TImplementation>() where TImplementation : TInterface
        {
            _containerBuilder.RegisterType<TImplementation>().As<TInterface>();
        }

        /// <summary>
        /// Registers T as itself, so it can be resolved only by its concrete type.
        /// </summary>
        public void Register<T>() where T : class
        {
            _containerBuilder.RegisterType<T>();
        }

        /// <summary>
        /// The callback receives the builder after the shared registrations and before the view
        /// models, so a platform registration for an interface already listed here wins, since
        /// Autofac returns the last registration of a service by default; passing null skips that
        /// step.
        /// </summary>
        public void Build(System.Action<ContainerBuilder> registerPlatformDepedencies = null, bool useMockServices = false)
        {
            // A new builder on each call means a repeated Build starts from an empty registration
            // set and replaces the previous container.
            _containerBuilder = new ContainerBuilder();
            //Register Services
            _containerBuilder.RegisterType<Services.Dialog.DialogService>().As<Services.Dialog.IDialogService>();
            // SingleInstance makes navigation, logging and the database one shared object for the
            // container's life, so any state they hold is seen by every view model, while services
            // without a lifetime are created per resolve.
            _containerBuilder.RegisterType<Services.Navigation.NavigationService>().As<Services.Navigation.INavigationService>().SingleInstance();
            _containerBuilder.RegisterType<Services.LogService.LoggerService>().As<Services.LogService.ILoggerService>().SingleInstance();
            _containerBuilder.RegisterType<Services.Authentication.AuthenticationService>().As<Services.Authentication.IAuthenticationService>();
            _containerBuilder.RegisterType<Services.Request.RequestService>().As<Services.Request.IRequestService>();
            _containerBuilder.RegisterType<Services.WaterAnalysis.WaterAnalysisService>().As<Services.WaterAnalysis.IWaterAnalysisService>();
            _containerBuilder.RegisterType<Services.Amb.AmbService>().As<Services.Amb.IAmbService>();
            _containerBuilder.RegisterType<Services.Questions.QuestionService>().As<Services.Questions.IQuestionService>();
            _containerBuilder.RegisterType<Services.Notifications.NotificationService>().As<Services.Notifications.INotificationService>();
            _containerBuilder.RegisterType<Services.EmailSender.EmailService>().As<Services.EmailSender.IEmailService>();
            _containerBuilder.RegisterType<Services.BudgetRequest.BudgetRequestService>().As<Services.BudgetRequest.IBudgetRequestService>();
            _containerBuilder.RegisterType<Services.SearchService>().As<Services.ISearchService>();
            _containerBuilder.RegisterType<Services.PremiumService>().As<Services.IPremiumService>();
            _containerBuilder.RegisterType<Services.Users.UserService>().As<Services.Users.IUserService>();
            _containerBuilder.RegisterType<Services.Settings.SettingsService>().As<Services.Settings.ISettingsService>();
            _containerBuilder.RegisterType<Services.PushNotifications.PushNotificationsService>().As<Services.PushNotifications.IPushNotificationsService>();
            _containerBuilder.RegisterType<Services.Weather.WeatherService>().As<Services.Weather.IWeatherService>();
            _containerBuilder.RegisterType<Services.Resources.ResourceService>().As<Services.Resources.IResourceService>();
            _containerBuilder.RegisterType<Services.ApplicationService.ApplicationService>().As<Services.ApplicationService.IApplicationService>();
            _containerBuilder.RegisterType<Services.TechnicalHelpServices.TechnicalHelpService>().As<Services.TechnicalHelpServices.ITechnicalHelpService>();

            //RegisterDataBase
            _containerBuilder.RegisterType<Data.BrireNiaDatabase>().As<Data.IDataBaseOperations>().SingleInstance();

            //Register Xamarin essentials
            _containerBuilder.RegisterType<Xamarin.Essentials.Implementation.PreferencesImplementation>().As<Xamarin.Essentials.Interfaces.IPreferences>();
            // Each Essentials implementation is bound to its interface, letting view models take
            // IPreferences, IBrowser and the others as constructor parameters.
            _containerBuilder.RegisterType<Xamarin.Essentials.Implementation.BrowserImplementation>().As<Xamarin.Essentials.Interfaces.IBrowser>();
            _containerBuilder.RegisterType<Xamarin.Essentials.Implementation.DeviceInfoImplementation>().As<Xamarin.Essentials.Interfaces.IDeviceInfo>();
            _containerBuilder.RegisterType<Xamarin.Essentials.Implementation.LauncherImplementation>().As<Xamarin.Essentials.Interfaces.ILauncher>();
            _containerBuilder.RegisterType<Xamarin.Essentials.Implementation.AppInfoImplementation>().As<Xamarin.Essentials.Interfaces.IAppInfo>();


            //Platform Specific
            registerPlatformDepedencies?.Invoke(_containerBuilder);

            //Register Viemodels
            _containerBuilder.RegisterType<ExtendedSplashViewModel>();
            // View models are registered without As, so they are resolved by concrete type, each
            // time as a fresh instance whose constructor dependencies, such as the services
            // ViewModelBase needs, come from the registrations above.
            _containerBuilder.RegisterType<HomeViewModel>();
            _containerBuilder.RegisterType<LoginViewModel>();
            _containerBuilder.RegisterType<MainViewModel>();
            _containerBuilder.RegisterType<WelcomeViewModel>();
            _containerBuilder.RegisterType<PremiumProfileViewModel>();
            _containerBuilder.RegisterType<TechnicalHelpViewModel>();
            _containerBuilder.RegisterType<NotificationsViewModel>();
            _containerBuilder.RegisterType<QuestionDetailViewModel>();
            _containerBuilder.RegisterType<WaterAnalysisHomeViewModel>();
            _containerBuilder.RegisterType<CloudyWaterRecomendationsViewModel>();
            _containerBuilder.RegisterType<WaterAnalysisIntroViewModel>();
            _containerBuilder.RegisterType<WaterAnalysisTakeMeasurementsViewModel>();
            _containerBuilder.RegisterType<WaterAnalysisRecomendationsViewModel>();
            _containerBuilder.RegisterType<WaterAnalysisCongratulationsViewModel>();
            _containerBuilder.RegisterType<AmbHomeViewModel>();
            _containerBuilder.RegisterType<AmbListViewModel>();
            _containerBuilder.RegisterType<AmbDetailViewModel>();
            _containerBuilder.RegisterType<TechnicalCarePlansViewModel>();
            _containerBuilder.RegisterType<TechnicalCarePlanDetailViewModel>();
            _containerBuilder.RegisterType<OnBoardingMemberViewModel>();
            _containerBuilder.RegisterType<OnBoardingMemberToolsDetailViewModel>();
            _containerBuilder.RegisterType<CalculatePoolCapacityViewModel>();
            _containerBuilder.RegisterType<TechnicalMobileContactViewModel>();
            _containerBuilder.RegisterType<SendQuestionViewModel>();
            _containerBuilder.RegisterType<NotificationDetailsViewModel>();
            _containerBuilder.RegisterType<HelpBoardViewModel>();
            _containerBuilder.RegisterType<ScheduleAttendanceContactViewModel>();
            _containerBuilder.RegisterType<ProductsShopViewModel>();
            _containerBuilder.RegisterType<LegalWarningViewModel>();
            _containerBuilder.RegisterType<AbmImageViewModel>();
            _containerBuilder.RegisterType<BathNotRecommendedViewModel>();
            _containerBuilder.RegisterType<PoolServicesViewModel>();
            _containerBuilder.RegisterType<NonPremiumUserMessageViewModel>();
            _containerBuilder.RegisterType<NewsletterConfirmationViewModel>();
            _containerBuilder.RegisterType<ShareAndReviewViewModel>();
            _containerBuilder.RegisterType<HelpBoardSearchViewModel>();
            _containerBuilder.RegisterType<OwnersWithOldPoolsMessageViewModel>();
            _containerBuilder.RegisterType<ReviewReminderViewModel>();
            _containerBuilder.RegisterType<OwnerWithOldPoolsViewModel>();
            _containerBuilder.RegisterType<TermsAndConditionsViewModel>();
            _containerBuilder.RegisterType<HelpBoardPlanInfoViewModel>();
            _containerBuilder.RegisterType<ScheduledAttendancePlanInfoViewModel>();
            _containerBuilder.RegisterType<SuscriptionsSummaryViewModel>();
            _containerBuilder.RegisterType<SuscriptionDetailsViewModel>();
            _containerBuilder.RegisterType<WelcomeAnimationViewModel>();


            // Turns the registrations above into the container that Resolve reads.
            _container = _containerBuilder.Build();
            _ = new Xamarin.Essentials.Implementation.PreferencesImplementation();
            _ = new Xamarin.Essentials.Implementation.BrowserImplementation();
            _ = new Xamarin.Essentials.Implementation.DeviceInfoImplementation();
            _ = new Xamarin.Essentials.Implementation.LauncherImplementation();
            _ = new Xamarin.Essentials.Implementation.AppInfoImplementation();
        }
    }
}
