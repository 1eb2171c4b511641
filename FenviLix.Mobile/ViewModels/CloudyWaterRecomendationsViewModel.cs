/*
 * Offers follow-up actions after the user reports cloudy water. The user can close back to the
 * previous page, start taking water measurements, or open one of two fixed detail entries. Each
 * detail action asks the injected IAmbService for a navigation item by a hard-coded id. It then
 * passes that item as navigation data to AmbDetailViewModel.
 */
using FenviLix.Mobile.CustomExceptions;
using FenviLix.Mobile.Services.Amb;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;
using System.Windows.Input;
using System.Threading.Tasks;

namespace FenviLix.Mobile.ViewModels
{
    public class CloudyWaterRecomendationsViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolves a detail id into the navigation data that AmbDetailViewModel expects. Only the
        /// two detail commands use it.
        /// </summary>
        private readonly IAmbService _ambService;

        #region Commands

        public ICommand CloseCommand => new AsyncCommand(CloseScreen);

        public ICommand GoToWaterAnalysisTakeMeasurementCommand => new AsyncCommand(GoToWaterAnalysisTakeMeasurements);

        public ICommand GoToAmbDetailCleanFilterCommand => new AsyncCommand(GoToAmbDetailCleanFilter);

        public ICommand TwentyFourHoursFilteringCommand => new AsyncCommand(TwentyFourHoursFiltering);

        #endregion

        public CloudyWaterRecomendationsViewModel(IAmbService ambService,
            IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            _ambService = ambService;
        }

        private async Task GoToWaterAnalysisTakeMeasurements()
        {
            await NavigationService.NavigateToAsync<WaterAnalysisTakeMeasurementsViewModel>();
        }

        private async Task CloseScreen()
        {
            await NavigationService.NavigateBackAsync();
        }

        private async Task GoToAmbDetailCleanFilter()
        {
            try
            {
                // Fixed id 2313. If the lookup throws ItemNotFoundException, the error is only
                // logged and the user stays on this page with no message.
                var ambNavigation = await _ambService.GetAmbNavigationById(2313);
                await NavigationService.NavigateToAsync<AmbDetailViewModel>(ambNavigation);
            }
            catch (ItemNotFoundException ex)
            {
                LoggerService.LogError(ex);
            }
        }

        private async Task TwentyFourHoursFiltering()
        {
            try
            {
                // Same lookup and navigation as the clean-filter action, but with id 2314.
                // Exception types other than ItemNotFoundException are not caught here and escape
                // the awaited command.
                var ambNavigation = await _ambService.GetAmbNavigationById(2314);
                await NavigationService.NavigateToAsync<AmbDetailViewModel>(ambNavigation);
            }
            catch (ItemNotFoundException ex)
            {
                LoggerService.LogError(ex);
            }
        }
    }
}
