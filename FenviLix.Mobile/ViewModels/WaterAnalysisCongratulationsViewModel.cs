/*
 * Last screen of the water analysis flow, with two exits. CloseCommand steps back one page.
 * EndWaterAnalysisCommand navigates forward to MainViewModel. The class keeps no state.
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
    public class WaterAnalysisCongratulationsViewModel : ViewModelBase
    {
        #region Commands
        public ICommand CloseCommand => new AsyncCommand(CloseScreen);

        public ICommand EndWaterAnalysisCommand => new AsyncCommand(EndWaterAnalysis);

        #endregion

        public WaterAnalysisCongratulationsViewModel(IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService)
            : base(dialogService, navigationService, loggerService)
        {

        }

        private async Task CloseScreen()
        {
            await NavigationService.NavigateBackAsync();
        }

        private async Task EndWaterAnalysis()
        {
            // Uses forward navigation rather than back navigation. Whether the earlier analysis
            // pages stay on the stack therefore depends on the navigation service.
            await NavigationService.NavigateToAsync<MainViewModel>();
        }
    }
}
