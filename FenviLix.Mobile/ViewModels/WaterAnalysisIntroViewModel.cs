/*
 * Introduces the water measurement step. GoToWaterAnalysisTakeMeasurementCommand moves forward to
 * the measurement screen, and CloseCommand steps back one page. The class keeps no state. The
 * cloudy-water recommendations screen can also open the same measurement screen.
 */
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;
using System.Windows.Input;
using System.Threading.Tasks;

namespace FenviLix.Mobile.ViewModels
{
    public class WaterAnalysisIntroViewModel : ViewModelBase
    {
        #region Commands
        public ICommand GoToWaterAnalysisTakeMeasurementCommand => new AsyncCommand(GoToWaterAnalysisTakeMeasurements);

        public ICommand CloseCommand => new AsyncCommand(CloseScreen);

        #endregion

        public WaterAnalysisIntroViewModel(IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService)
            : base(dialogService, navigationService, loggerService)
        {

        }

        private async Task GoToWaterAnalysisTakeMeasurements()
        {
            await NavigationService.NavigateToAsync<WaterAnalysisTakeMeasurementsViewModel>();
        }

        private async Task CloseScreen()
        {
            // Back navigation, so the user returns to the page that pushed this one.
            await NavigationService.NavigateBackAsync();
        }
    }
}
