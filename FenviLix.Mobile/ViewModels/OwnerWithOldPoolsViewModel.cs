/*
 * Drives a screen shown to owners of old pools. On initialization it builds a title from the
 * user's name and an intro from the locally stored premium profile. Both exit commands first
 * record the owner's decision date through the premium service, then either go back or open the
 * pool services screen. A failure to record that date is only logged, so navigation still happens.
 * A failure while loading is logged and rethrown, and IsBusy is reset either way.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Services;
using FenviLix.Mobile.Services.Amb;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class OwnerWithOldPoolsViewModel : ViewModelBase
    {
        private readonly IPremiumService _premiumService;
        private readonly IUserService _userService;
        private readonly IAmbService _ambService;

        private string _recommendationIntro;
        public string RecommendationIntro
        {
            get => _recommendationIntro;
            set
            {
                // The equality guard stops bindings from being notified when the same text is
                // assigned again.
                if (_recommendationIntro == value)
                    return;

                _recommendationIntro = value;
                OnPropertyChanged(nameof(RecommendationIntro));
            }
        }

        private string _recommendationTitle;
        public string RecommendationTitle
        {
            get => _recommendationTitle;
            set
            {
                if (_recommendationTitle == value)
                    return;

                _recommendationTitle = value;
                OnPropertyChanged(nameof(RecommendationTitle));
            }
        }

        #region -- Public properties --

        /// <summary>
        /// Each read of these properties creates a new AsyncCommand instance wrapping the matching
        /// private method.
        /// </summary>
        public ICommand RequestForRevisionCommand => new AsyncCommand(GoToRequestForRevision);

        public ICommand GoBackCommand => new AsyncCommand(GoBack); // Para el back normal

        public ICommand ConfirmRecommendationCommand => new AsyncCommand(ConfirmRecommendation);

        #endregion

        #region -- Constructor --

        public OwnerWithOldPoolsViewModel(
            IPremiumService premiumService,
            IUserService userService,
            IAmbService ambService,
            IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            _premiumService = premiumService;
            _userService = userService;
            _ambService = ambService;
        }

        #endregion

        #region -- Overrides methods --

        /// <summary>
        /// Base initialization runs only after loading succeeds; if loading throws, the exception
        /// propagates and the base call is skipped.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            IsBusy = true;
            try
            {
                await LoadInitialData();
            }
            catch(Exception ex)
            {
                LoggerService.LogError(ex);
                throw ex;
            }
            finally
            {
                // Runs on success and failure alike, so the busy indicator never stays on after
                // loading ends.
                IsBusy = false;
            }
            await base.InitializeAsync(navigationData);
        }

        #endregion

        #region -- Private helpers --

        /// <summary>
        /// Age is the plain difference of calendar years, ignoring month and day: a construction
        /// year ten less than the current year gives 10. The intro uses the installation province
        /// when it is non-empty and falls back to the country otherwise.
        /// </summary>
        private async Task LoadInitialData()
        {
            string username = await _userService.GetUserName();
            // The user name fills the first placeholder of the resource format string.
            RecommendationTitle = string.Format(Resources.OwnersWithOldPoolsMessage_RecommendationTitle, username);

            // The profile's construction year and location feed the intro computed below.
            PremiumProfile premiumProfile = await _premiumService.GetLocalPremiumProfile();

            // Calcular años de la piscina
            var poolAge = DateTimeOffset.Now.Year - premiumProfile.ConstructionYear;

            // Obtener provincia o país
            string province = !string.IsNullOrEmpty(premiumProfile.ProvinceInstallation)
                ? premiumProfile.ProvinceInstallation
                : premiumProfile.Country;

            // Formatear intro con datos dinámicos
            RecommendationIntro = string.Format(
                Resources.OwnersWithOldPoolsMessage_RecommendationIntro,
                poolAge,
                premiumProfile.ConstructionYear,
                province
            );
        }

        /// <summary>
        /// The date update swallows its own errors, so going back happens even when recording
        /// fails.
        /// </summary>
        private async Task ConfirmRecommendation()
        {
            await UpdateOwnerWithOldPoolLastDateDecision();
            await GoBack();
        }

        /// <summary>
        /// Shared by both exit commands, which call it before navigating; exceptions are logged and
        /// not rethrown.
        /// </summary>
        private async Task UpdateOwnerWithOldPoolLastDateDecision()
        {
            try
            {
                await _premiumService.UpdateOwnerWithOldPoolLastDateDecision();
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex);
            }
        }

        /// <summary>
        /// The decision date is recorded before opening the pool services screen, and any failure
        /// there does not block the navigation.
        /// </summary>
        private async Task GoToRequestForRevision()
        {
            // Actualizar fecha antes de navegar
            await UpdateOwnerWithOldPoolLastDateDecision();

            await NavigationService.NavigateToAsync<PoolServicesViewModel>();
        }

        /// <summary>
        /// Used by the plain back command and after confirming.
        /// </summary>
        private async Task GoBack()
        {
            await NavigationService.NavigateBackAsync();
        }

        #endregion
    }
}
