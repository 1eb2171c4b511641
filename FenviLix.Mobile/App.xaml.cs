/*
 * Starts the Xamarin.Forms app: the parameterized constructor builds the Autofac-backed locator
 * with the platform's registrations, initializes the local database, starts analytics, then
 * navigates to the extended splash view model. The order matters, since each later step resolves
 * services from the locator built first. The parameterless constructor only loads the XAML.
 */
using Autofac;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.ViewModels;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace FenviLix.Mobile
{
    public partial class App : Application
    {
        ILoggerService loggerService;

        /// <summary>
        /// hasNotification defaults to false and is passed unchanged to the splash view model as
        /// its navigation parameter.
        /// </summary>
        public App(Action<ContainerBuilder> registerPlatformDependenciesAction, bool hasNotification = false)
        {
            InitializeComponent();
            BuildDependencies(registerPlatformDependenciesAction);
            Locator.Instance.Resolve<IDataBaseOperations>().Initialize();
            InitLogger();
            // The returned task is not awaited, so the constructor can return before navigation
            // finishes.
            InitNavigation(hasNotification);
        }

        public App()
        {
            InitializeComponent();
        }

        public static void BuildDependencies(Action<ContainerBuilder> registerPlatformDependenciesAction)
        {
            // Passing useMockServices false tells the locator to build with real services
            // alongside the platform registrations.
            Locator.Instance.Build(registerPlatformDependenciesAction, useMockServices: false);
        }

        void InitLogger()
        {
            loggerService = Locator.Instance.Resolve<ILoggerService>();
            loggerService.InitializeAnalytics();
        }

        void ExportDataBase()
        {
        	Locator.Instance.Resolve<IDataBaseOperations>().ExportLocalDatabase();
        }

        public Task InitNavigation(bool hasNotification)
        {
            var navigationService = Locator.Instance.Resolve<INavigationService>();
            return navigationService.NavigateToAsync<ExtendedSplashViewModel>(hasNotification);
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
