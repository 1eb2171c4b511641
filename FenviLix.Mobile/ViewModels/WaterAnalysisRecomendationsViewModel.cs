/*
 * Shows the recommendations for a finished water analysis. The WaterAnalysisSummary arrives as
 * navigation data in InitializeAsync and is exposed for binding. Four flags switch the product
 * images for stabilizer, alkalinity, pH and chlorine on and off. The other commands open a
 * procedure detail through IAmbService or open a shop page in the external browser. Unlike the
 * other screens here, each command is built once in the constructor and stored behind a private
 * setter that raises PropertyChanged.
 */
using FenviLix.Mobile.CustomExceptions;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Services.Amb;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class WaterAnalysisRecomendationsViewModel : ViewModelBase
    {
        /// <summary>
        /// Turns a procedure id into the navigation data that AmbDetailViewModel expects.
        /// </summary>
        private readonly IAmbService _ambService;
        /// <summary>
        /// Xamarin.Essentials browser interface, used only to open shop links outside the app.
        /// </summary>
        private readonly IBrowser _browserService;

        /// <summary>
        /// Null until InitializeAsync assigns the navigation data. Because of the equality check,
        /// assigning the same object again raises no notification.
        /// </summary>
        private WaterAnalysisSummary _waterAnalysisSummary;
        public WaterAnalysisSummary WaterAnalysisSummary
        {
            get => _waterAnalysisSummary;
            set
            {
                if (Equals(_waterAnalysisSummary, value))
                    return;
                _waterAnalysisSummary = value;
                OnPropertyChanged();
            }
        }

        #region products flags
        /// <summary>
        /// Each product flag starts false and changes only through its toggle command.
        /// </summary>
        private bool _showStabilizerProductImage;
        public bool ShowStabilizerProductImage
        {
            get => _showStabilizerProductImage;
            set
            {
                if (_showStabilizerProductImage == value)
                    return;
                _showStabilizerProductImage = value;
                OnPropertyChanged();
            }
        }

        private bool _showAlcalinityProductImage;
        public bool ShowAlcalinityProductImage
        {
            get => _showAlcalinityProductImage;
            set
            {
                if (_showAlcalinityProductImage == value)
                    return;
                _showAlcalinityProductImage = value;
                OnPropertyChanged();
            }
        }

        private bool _showChlorineProductImage;
        public bool ShowChlorineProductImage
        {
            get => _showChlorineProductImage;
            set
            {
                if (_showChlorineProductImage == value)
                    return;
                _showChlorineProductImage = value;
                OnPropertyChanged();
            }
        }

        private bool _showPhProductImage;
        public bool ShowPhProductImage
        {
            get => _showPhProductImage;
            set
            {
                if (_showPhProductImage == value)
                    return;
                _showPhProductImage = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region commands
        /// <summary>
        /// Every command property is assigned once, in the constructor, through its private setter.
        /// Bindings therefore see one fixed instance per command.
        /// </summary>
        private ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get => _closeCommand;
            private set
            {
                if (Equals(_closeCommand, value))
                    return;
                _closeCommand = value;
                OnPropertyChanged();
            }
        }
        private ICommand _goToProcedureCommand;

        public ICommand GoToProcedureCommand
        {
            get => _goToProcedureCommand;
            private set
            {
                if (Equals(_goToProcedureCommand, value))
                    return;
                _goToProcedureCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand _viewStabilizerProductCommand;
        public ICommand ViewStabilizerProductCommand
        {
            get => _viewStabilizerProductCommand;
            private set
            {
                if (Equals(_viewStabilizerProductCommand, value))
                    return;
                _viewStabilizerProductCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand _viewAlkalinityProductCommand;
        public ICommand ViewAlkalinityProductCommand
        {
            get => _viewAlkalinityProductCommand;
            private set
            {
                if (Equals(_viewAlkalinityProductCommand, value))
                    return;
                _viewAlkalinityProductCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand _viewPhProductCommand;
        public ICommand ViewPhProductCommand
        {
            get => _viewPhProductCommand;
            private set
            {
                if (Equals(_viewPhProductCommand, value))
                    return;
                _viewPhProductCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand _viewChlorineProductCommand;
        public ICommand ViewChlorineProductCommand
        {
            get => _viewChlorineProductCommand;
            private set
            {
                if (Equals(_viewChlorineProductCommand, value))
                    return;
                _viewChlorineProductCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand _goToShopCommand;
        public ICommand GoToShopCommand
        {
            get => _goToShopCommand;
            private set
            {
                if (Equals(_goToShopCommand, value))
                    return;
                _goToShopCommand = value;
                OnPropertyChanged();
            }
        }
        #endregion

        public WaterAnalysisRecomendationsViewModel(IAmbService ambService,
            IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService,
            IBrowser browserService)
            : base(dialogService, navigationService, loggerService)
        {
            _ambService = ambService;
            _browserService = browserService;

            CloseCommand = new AsyncCommand(CloseScreen);
            // The procedure id arrives as the command parameter, typed as int.
            GoToProcedureCommand = new Command<int>(async (procedureId) => await GoToProcedure(procedureId));
            ViewStabilizerProductCommand = new Command(ChangeStabilizerProductView);
            ViewAlkalinityProductCommand = new Command(ChangeAlkalinityProductView);
            ViewPhProductCommand = new Command(ChangePhProductView);
            ViewChlorineProductCommand = new Command(ChangeChlorineProductView);
            // The shop link arrives as a string parameter. GoToShop ignores null or empty links.
            GoToShopCommand = new Command<string>(async (url) => await GoToShop(url));
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // IsBusy is set for the load and cleared in finally, whether or not the cast succeeds.
            IsBusy = true;

            try
            {
                // Navigation data of another type throws InvalidCastException, which the catch
                // below handles. The summary then keeps its previous value, which is null on first
                // load.
                WaterAnalysisSummary = (WaterAnalysisSummary)navigationData;
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex);
                // The error is logged first, then a Spanish alert is shown. The screen stays open.
                await DialogService.ShowAlertAsync("Ha ocurrido un error al procesar las recomendaciones", "Ups!", "OK");
            }
            finally
            {
                IsBusy = false;
            }

            // Runs after IsBusy is cleared, including when the cast failed.
            await base.InitializeAsync(navigationData);
        }

        private async Task CloseScreen()
        {
            await NavigationService.NavigateBackAsync();
        }

        private async Task GoToProcedure(int procedureId)
        {
            try
            {
                // An unknown id raises ItemNotFoundException, which is only logged: no navigation
                // happens and no message is shown. Other exceptions escape the command.
                var ambNavigation = await _ambService.GetAmbNavigationById(procedureId);
                await NavigationService.NavigateToAsync<AmbDetailViewModel>(ambNavigation);
            }
            catch (ItemNotFoundException ex)
            {
                LoggerService.LogError(ex);
            }
        }

        private async Task GoToShop(string url)
        {
            // A null or empty url does nothing. Any other url opens in the external browser,
            // leaving the app.
            if (!string.IsNullOrEmpty(url))
                await _browserService.OpenAsync(url, BrowserLaunchMode.External);
        }

        /// <summary>
        /// Each tap flips the flag. Example: false becomes true on the first tap and false again on
        /// the second.
        /// </summary>
        private void ChangeStabilizerProductView() => ShowStabilizerProductImage = !ShowStabilizerProductImage;

        /// <summary>
        /// The alkalinity command toggles the flag spelled ShowAlcalinityProductImage, so views
        /// must bind to that spelling.
        /// </summary>
        private void ChangeAlkalinityProductView() => ShowAlcalinityProductImage = !ShowAlcalinityProductImage;

        private void ChangePhProductView() => ShowPhProductImage = !ShowPhProductImage;

        /// <summary>
        /// Like the other three toggles, this one depends only on the flag's current value, not on
        /// the summary data.
        /// </summary>
        private void ChangeChlorineProductView() => ShowChlorineProductImage = !ShowChlorineProductImage;

    }
}
