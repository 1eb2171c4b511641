/*
 * Backs the main tabbed screen. It lists the view model types of its tabs in order: home,
 * technical help, notifications and premium profile. On initialisation it clears the navigation
 * back stack, so the earlier pages are removed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;

namespace FenviLix.Mobile.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Filled in the constructor; the order of the entries is the order the types were added.
        /// </summary>
        List<Type> _viewModelTypes = new List<Type>();
        public List<Type> ViewModelTypes
        {
            get => _viewModelTypes;
            set
            {
                if (Equals(_viewModelTypes, value))
                    return;

                _viewModelTypes = value;
                OnPropertyChanged(nameof(ViewModelTypes));
            }
        }
        #endregion


        public MainViewModel
            (
                IDialogService dialogService,
                INavigationService navigationService,
                ILoggerService loggerService
            )
            : base(dialogService, navigationService, loggerService)
        {
            ViewModelTypes.Add(typeof(HomeViewModel));
            ViewModelTypes.Add(typeof(TechnicalHelpViewModel));
            ViewModelTypes.Add(typeof(NotificationsViewModel));
            ViewModelTypes.Add(typeof(PremiumProfileViewModel));
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // The back stack is cleared only after the base initialisation completes.
            await base.InitializeAsync(navigationData);

            await NavigationService.RemoveBackStackAsync();
        }
    }
}
