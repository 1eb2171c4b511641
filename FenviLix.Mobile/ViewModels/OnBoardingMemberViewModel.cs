/*
 * Backs the onboarding welcome screen. It loads the user name once during initialization, then
 * offers two ways forward: the main view, or a tools detail screen that leads back here.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class OnBoardingMemberViewModel : ViewModelBase
    {
        private readonly IUserService _userService;
        
        private string _userName;
        public string UserName
        {
            get => _userName;
            set
            {
                // An ordinal comparison skips the change notification when the same name is set
                // again.
                if (string.Equals(_userName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _userName = value;
                OnPropertyChanged();
            }
        }

        public ICommand GoToMainViewCommand => new AsyncCommand(GoToMainView);

        public ICommand KnowMoreCommand => new AsyncCommand(KnowMore);
        

        public OnBoardingMemberViewModel(IUserService userService, IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            _userService = userService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                // If loading fails, the error is logged, UserName stays unset, and base
                // initialization still runs.
                UserName = await _userService.GetUserName();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }

            await base.InitializeAsync(navigationData);
        }

        private async Task GoToMainView()
        {
            await NavigationService.NavigateToAsync<MainViewModel>();
        }
        
        private async Task KnowMore()
        {
            // This pushes the detail page on top of this one, so that page's close command returns
            // here.
            await NavigationService.NavigateToAsync<OnBoardingMemberToolsDetailViewModel>();
        }
    }
}
