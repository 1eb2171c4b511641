/*
 * Shows one attention plan passed in as navigation data, and closes by navigating back. The plan
 * arrives through InitializeAsync. The user and email services are resolved from the service
 * locator at construction rather than injected.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.EmailSender;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;


namespace FenviLix.Mobile.ViewModels
{
    public class TechnicalCarePlanDetailViewModel : ViewModelBase
    {
        private readonly IUserService _userService;
        private readonly IEmailService _emailService;

        private AttentionPlan _technicalCarePlan;

        #region Props

        public AttentionPlan TechnicalCarePlan
        {
            get => _technicalCarePlan;
            set
            {
                if (Equals(_technicalCarePlan, value))
                    return;
                _technicalCarePlan = value;
                OnPropertyChanged(nameof(TechnicalCarePlan));
            }
        }
        #endregion Props

        public TechnicalCarePlanDetailViewModel(IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService) : base(dialogService, navigationService,
            loggerService)
        {
            // Resolved at construction, so the locator must already have these services registered
            // when this view model is created.
            _userService = Locator.Instance.Resolve<IUserService>();
            _emailService = Locator.Instance.Resolve<IEmailService>();
        }


        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                // Direct cast: data of another type throws InvalidCastException, which is logged
                // and rethrown, so base initialization is skipped. Null passes the cast and leaves
                // TechnicalCarePlan null.
                TechnicalCarePlan = (AttentionPlan)navigationData;
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex);
                throw ex;
            }

            await base.InitializeAsync(navigationData);
        }

        /// <summary>
        /// Each read of this property builds a new AsyncCommand, so bindings that read it twice get
        /// different instances.
        /// </summary>
        public ICommand CloseCommand => new AsyncCommand(CloseScreen);

        #region Methode

        private async Task CloseScreen()
        {
            await NavigationService.NavigateBackAsync();
        }

        private Task OpenContactPopUp()
        {
            return NavigationService.NavigateToPopupAsync<TechnicalMobileContactViewModel>(true);
        }
        #endregion
    }
}
