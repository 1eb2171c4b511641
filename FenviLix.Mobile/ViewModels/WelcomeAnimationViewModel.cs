/*
 * Backs an animation screen whose FinishedCommand navigates to the extended splash screen, passing
 * on a notification flag received as navigation data.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class WelcomeAnimationViewModel : ViewModelBase
    {
        #region Private members

        private bool _hasNotification;
        private ICommand _finishedCommand;

        #endregion

        #region Public members

        public bool HasNotification
        {
            get => _hasNotification;
            set
            {
                if (_hasNotification == value) return;
                _hasNotification = value;
                OnPropertyChanged();
            }
        }

        public ICommand FinishedCommand
        {
            get => _finishedCommand;
            set
            {
                if (Equals(_finishedCommand, value)) return;
                _finishedCommand = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Constructor

        public WelcomeAnimationViewModel(IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService)
            : base(dialogService, navigationService, loggerService)
        {
            // Created once here rather than on each read. It reads HasNotification when it runs,
            // so the value set by InitializeAsync is the one forwarded.
            FinishedCommand = new Command(async () =>
            {
                await GoToExtendedSplash();
            });
        }

        #endregion

        #region Public methods

        public override async Task InitializeAsync(object navigationData)
        {
            // Only a boxed bool is taken; any other navigation data leaves HasNotification false.
            if (navigationData is bool hasNotification)
            {
                HasNotification = hasNotification;
            }

            await base.InitializeAsync(navigationData);
        }

        #endregion

        #region Private method

        private async Task GoToExtendedSplash()
        {
            await NavigationService.NavigateToAsync<ExtendedSplashViewModel>(HasNotification);
        }

        #endregion
    }
}
