/*
 * Drives a two-question screen that gates the water analysis. A yes to the cloudy question sends
 * the user to the cloudy-water recommendations. A no unlocks the greenish question. The greenish
 * answer decides whether swimming is allowed and shows the bath-not-recommended popup on yes.
 * Either greenish answer unlocks the analysis, whose command opens the analysis intro. Each answer
 * is kept as a pair of opposite flags; both flags are false until the question is answered.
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
    public class WaterAnalysisHomeViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Paired with IsNotCloudyWater. Both start false, and after any cloudy answer exactly one
        /// of them is true.
        /// </summary>
        private bool _isCloudyWater;
        public bool IsCloudyWater
        {
            get => _isCloudyWater;
            set
            {
                if (_isCloudyWater == value)
                    return;

                _isCloudyWater = value;
                OnPropertyChanged();
            }
        }

        private bool _isNotCloudyWater;
        public bool IsNotCloudyWater
        {
            get => _isNotCloudyWater;
            set
            {
                if (_isNotCloudyWater == value)
                    return;

                _isNotCloudyWater = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set to true only by a no to the cloudy question. Nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool _isGreenishWaterEnabled;
        public bool IsGreenishWaterEnabled
        {
            get => _isGreenishWaterEnabled;
            set
            {
                if (_isGreenishWaterEnabled == value)
                    return;

                _isGreenishWaterEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Paired with IsNotGreenishWater in the same way as the cloudy pair. Both stay false until
        /// a greenish answer is given.
        /// </summary>
        private bool _isGreenishWater;
        public bool IsGreenishWater
        {
            get => _isGreenishWater;
            set
            {
                if (_isGreenishWater == value)
                    return;

                _isGreenishWater = value;
                OnPropertyChanged();
            }
        }

        private bool _isNotGreenishWater;
        public bool IsNotGreenishWater
        {
            get => _isNotGreenishWater;
            set
            {
                if (_isNotGreenishWater == value)
                    return;

                _isNotGreenishWater = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set to true after either greenish answer, including yes. The analysis entry is therefore
        /// unlocked even when swimming is not allowed.
        /// </summary>
        private bool _isAnalisysWaterEnabled;
        public bool IsAnalisysWaterEnabled
        {
            get => _isAnalisysWaterEnabled;
            set
            {
                if (_isAnalisysWaterEnabled == value)
                    return;

                _isAnalisysWaterEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// False after a greenish yes and true after a no. Its default of false also covers the
        /// state before any answer.
        /// </summary>
        private bool _isSwimmingConfirmAllowed;
        public bool IsSwimmingConfirmAllowed
        {
            get => _isSwimmingConfirmAllowed;
            set
            {
                if (_isSwimmingConfirmAllowed == value)
                    return;

                _isSwimmingConfirmAllowed = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands
        public ICommand GoToWaterAnalysisIntroCommand => new AsyncCommand(GoToWaterAnalysisIntro);

        public ICommand CloudyWaterResponseYesCommand => new AsyncCommand(() => ChangeIsWaterCloudyResponse(true));

        public ICommand CloudyWaterResponseNoCommand => new AsyncCommand(() => ChangeIsWaterCloudyResponse(false));

        public ICommand GreenishWaterResponseYesCommand => new AsyncCommand(() => ChangeGreenishWaterResponse(true));

        public ICommand GreenishWaterResponseNoCommand => new AsyncCommand(() => ChangeGreenishWaterResponse(false));
        #endregion

        public WaterAnalysisHomeViewModel(IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService)
            : base(dialogService, navigationService, loggerService)
        {

        }

        private async Task ChangeIsWaterCloudyResponse(bool isCloudy)
        {
            // Both flags are written before branching, so the answer is recorded even when the
            // user is sent to another screen.
            IsCloudyWater = isCloudy;
            IsNotCloudyWater = !isCloudy;

            if (IsCloudyWater)
            {
                // The early return skips enabling the greenish question. Example: a first answer
                // of yes leaves IsGreenishWaterEnabled false.
                await NavigationService.NavigateToAsync<CloudyWaterRecomendationsViewModel>();
                return;
            }

            IsGreenishWaterEnabled = true;
        }

        private async Task ChangeGreenishWaterResponse(bool isGreen)
        {
            IsGreenishWater = isGreen;
            IsNotGreenishWater = !isGreen;

            if (IsGreenishWater)
            {
                // Set before the popup is awaited, so swimming is already disallowed while the
                // warning is shown.
                IsSwimmingConfirmAllowed = false;
                await NavigationService.NavigateToPopupAsync<BathNotRecommendedViewModel>(true);
            }
            else
            {
                IsSwimmingConfirmAllowed = true;
            }

            // Runs for both answers, and on yes only after the popup navigation call has
            // completed.
            IsAnalisysWaterEnabled = true;
        }

        private async Task GoToWaterAnalysisIntro()
        {
            // Available at any time. Nothing in this class ties it to IsAnalisysWaterEnabled, so
            // any gating must come from the view.
            await NavigationService.NavigateToAsync<WaterAnalysisIntroViewModel>();
        }

    }
}
