/*
 * Drives a step-by-step detail screen for one Amb. InitializeAsync takes an AmbNavigation, stores
 * its Amb and its starting step index, and copies the Amb's steps into the bound Steps collection.
 * The previous and next commands move through the steps by changing CurrentIndexStep, but only
 * when HasPreviousStep or HasNextStep allows it. The other commands hand off to NavigationService.
 * Closing or finishing goes back after showing a popup to users who are not members. A procedure
 * link opens another instance of this screen for a different Amb. The remaining commands open the
 * water analysis, image zoom and technical help screens.
 */
using FenviLix.Mobile.CustomExceptions;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.NavigationHelpers;
using FenviLix.Mobile.Services.Amb;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.ViewModels.Base;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class AmbDetailViewModel : ViewModelBase
    {
        #region Services
        private readonly IAmbService _ambService;
        private readonly ISettingsService _settingsService;
        #endregion

        #region Attributes
        /// <summary>
        /// Zero-based position in CurrentAmb.Steps; only NextStep and PreviousStep check its
        /// bounds, while InitializeAsync takes the incoming index as given.
        /// </summary>
        private int _currentIndexStep;
        private Amb _currentAmb;
        private Step _currentStep;
        private ObservableCollection<Step> _steps;

        public int CurrentIndexStep
        {
            get => _currentIndexStep;
            // Both navigation flags are derived from the index, so they are raised together with
            // it; the equality check skips all three notifications when the value is unchanged.
            set
            {
                if (_currentIndexStep == value)
                    return;

                _currentIndexStep = value;
                OnPropertyChanged(nameof(HasPreviousStep));
                OnPropertyChanged(nameof(HasNextStep));
                OnPropertyChanged(nameof(CurrentIndexStep));
            }
        }

        public Amb CurrentAmb
        {
            get => _currentAmb;
            // HasNextStep also depends on how many steps the Amb has, so it is raised again here;
            // HasPreviousStep does not depend on the Amb and is not raised.
            set
            {
                if (Equals(_currentAmb, value))
                    return;

                _currentAmb = value;
                OnPropertyChanged("HasNextStep");
                OnPropertyChanged(nameof(CurrentAmb));
            }
        }

        public Step CurrentStep
        {
            get => _currentStep;
            set
            {
                if (Equals(_currentStep, value))
                    return;

                _currentStep = value;
                OnPropertyChanged(nameof(CurrentStep));
            }
        }

        /// <summary>
        /// Copy of CurrentAmb.Steps made in InitializeAsync for binding; HasNextStep counts
        /// CurrentAmb.Steps, not this collection.
        /// </summary>
        public ObservableCollection<Step> Steps
        {
            get => _steps;
            set
            {
                if (Equals(_steps, value))
                    return;

                _steps = value;
                OnPropertyChanged(nameof(Steps));
            }
        }

        public bool HasPreviousStep => CurrentIndexStep > 0;
        /// <summary>
        /// Example with three steps: at index 0 this is 0+1&lt;3, true; at index 2 it is 3&lt;3,
        /// false. With no Amb set it is false instead of throwing.
        /// </summary>
        public bool HasNextStep => CurrentAmb != null && CurrentIndexStep + 1 < CurrentAmb.Steps.Count;
        #endregion

        #region Commands
        private ICommand _closeCommand;
        private ICommand _previousStepCommand;
        private ICommand _nextStepCommand;
        private ICommand _goToViewAmbVideoCommand;
        private ICommand _viewProcedureCommand;
        private ICommand _goToWaterAnalysisCommand;
        private ICommand _zoomImageCommand;
        private ICommand _finishCommand;
        private ICommand _technicalHelpCommand;

        public ICommand CloseCommand
        {
            get => _closeCommand;
            private set
            {
                if (Equals(_closeCommand, value))
                    return;

                _closeCommand = value;
                OnPropertyChanged(nameof(CloseCommand));
            }
        }

        public ICommand PreviousStepCommand
        {
            get => _previousStepCommand;
            private set
            {
                if (Equals(_previousStepCommand, value))
                    return;

                _previousStepCommand = value;
                OnPropertyChanged(nameof(PreviousStepCommand));
            }
        }

        public ICommand NextStepCommand
        {
            get => _nextStepCommand;
            private set
            {
                if (Equals(_nextStepCommand, value))
                    return;

                _nextStepCommand = value;
                OnPropertyChanged(nameof(NextStepCommand));
            }
        }

        public ICommand GoToViewAmbVideoCommand
        {
            get => _goToViewAmbVideoCommand;
            private set
            {
                if (Equals(_goToViewAmbVideoCommand, value))
                    return;

                _goToViewAmbVideoCommand = value;
                OnPropertyChanged(nameof(GoToViewAmbVideoCommand));
            }
        }

        public ICommand ViewProcedureCommand
        {
            get => _viewProcedureCommand;
            private set
            {
                if (Equals(_viewProcedureCommand, value))
                    return;

                _viewProcedureCommand = value;
                OnPropertyChanged(nameof(ViewProcedureCommand));
            }
        }

        public ICommand GoToWaterAnalysisCommand
        {
            get => _goToWaterAnalysisCommand;
            private set
            {
                if (Equals(_goToWaterAnalysisCommand, value))
                    return;

                _goToWaterAnalysisCommand = value;
                OnPropertyChanged(nameof(GoToWaterAnalysisCommand));
            }
        }

        public ICommand ZoomImageCommand
        {
            get => _zoomImageCommand;
            private set
            {
                if (Equals(_zoomImageCommand, value))
                    return;

                _zoomImageCommand = value;
                OnPropertyChanged(nameof(ZoomImageCommand));
            }
        }

        public ICommand FinishCommand
        {
            get => _finishCommand;
            private set
            {
                if (Equals(_finishCommand, value))
                    return;

                _finishCommand = value;
                OnPropertyChanged(nameof(FinishCommand));
            }
        }

        public ICommand TechnicalHelpCommand
        {
            get => _technicalHelpCommand;
            private set
            {
                if (Equals(_technicalHelpCommand, value))
                    return;

                _technicalHelpCommand = value;
                OnPropertyChanged(nameof(TechnicalHelpCommand));
            }
        }
        #endregion

        #region Contructor
        public AmbDetailViewModel(
            IAmbService ambService,
            IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService,
            ISettingsService settingsService) : base(dialogService, navigationService, loggerService)
        {
            // Stays busy from construction until the finally block in InitializeAsync clears it,
            // whether loading succeeds or fails.
            IsBusy = true;
            _ambService = ambService;
            _settingsService = settingsService;
            // Close and Finish both run CloseScreen, so both show the non-member popup before
            // going back.
            CloseCommand = new Command(async () => await CloseScreen());
            PreviousStepCommand = new Command(() => PreviousStep());
            NextStepCommand = new Command(() => NextStep());
            GoToViewAmbVideoCommand = new AsyncCommand(GoToViewAmbVideo);
            // The command parameter must be an int procedure id, which Command<int> passes on to
            // GoToProcedure.
            ViewProcedureCommand = new Command<int>(async (procedureId) => await GoToProcedure(procedureId));
            GoToWaterAnalysisCommand = new AsyncCommand(GoToWaterAnalysis);
            ZoomImageCommand = new Command<string>(async (imageUrl) => await GoToZoomImage(imageUrl));
            FinishCommand = new Command(async () => await CloseScreen());
            TechnicalHelpCommand = new Command(async () => await GoToTechnicalHelp());
        }
        #endregion

        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                // A null navigationData, or one that is not an AmbNavigation, throws here. The
                // exception is logged and rethrown, so base.InitializeAsync is not reached, but
                // the finally block still clears IsBusy.
                AmbNavigation ambNavigation = (AmbNavigation)navigationData;
                // The index is set before the Amb, so on first load the HasNextStep notification
                // raised here sees a null Amb; the CurrentAmb setter raises it again once the Amb
                // is set.
                CurrentIndexStep = ambNavigation.IndexStep;
                CurrentAmb = ambNavigation.Amb;
                Steps = new ObservableCollection<Step>(CurrentAmb.Steps);
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
                throw e;
            }
            finally
            {
                IsBusy = false;
            }
            
            await base.InitializeAsync(navigationData);
        }

        #region Methods
        private void NextStep()
        {
            // The guard keeps the index below the step count; with a single step HasNextStep is
            // 1<1, false, so the index does not move.
            if (HasNextStep)
                CurrentIndexStep += 1;
        }

        private void PreviousStep()
        {
            // Stops at zero, so this command never makes the index negative.
            if (HasPreviousStep)
                CurrentIndexStep -= 1;
        }

        private async Task CloseScreen()
        {
            // Finish is awaited first, so its popup navigation call completes before
            // NavigateBackAsync runs.
            await Finish();
            await NavigationService.NavigateBackAsync();
        }

        private async Task Finish()
        {
            // Members skip this; all other users are shown NonPremiumUserMessageViewModel as a
            // popup.
            if (!_settingsService.IsMemberUser)
                await NavigationService.NavigateToPopupAsync<NonPremiumUserMessageViewModel>(true);
        }

        private async Task GoToProcedure(int procedureId)
        {
            try
            {
                // Fetches the navigation data for the linked procedure and pushes a new instance
                // of this same view model, which runs InitializeAsync with that data. Only
                // ItemNotFoundException is caught and logged, which leaves the user on the current
                // step; any other exception propagates out of the command.
                AmbNavigation ambNavigation = await _ambService.GetAmbNavigationById(procedureId);
                await NavigationService.NavigateToAsync<AmbDetailViewModel>(ambNavigation);
            }
            catch (ItemNotFoundException exception)
            {
                LoggerService.LogError(exception);
            }
        }

        private async Task GoToWaterAnalysis()
        {
            // Water analysis is for members only; other users get the same popup that is shown on
            // close.
            if (_settingsService.IsMemberUser)
                await NavigationService.NavigateToAsync<WaterAnalysisHomeViewModel>();
            else
                await NavigationService.NavigateToPopupAsync<NonPremiumUserMessageViewModel>(true);
        }

        private async Task GoToZoomImage(string image)
        {
            // The image string is passed unchanged as navigation data to AbmImageViewModel.
            await NavigationService.NavigateToAsync<AbmImageViewModel>(image);
        }

        private async Task GoToViewAmbVideo()
        {
        }

        private async Task GoToTechnicalHelp()
        {
            await NavigationService.NavigateToAsync<TechnicalHelpViewModel>();
        }
        #endregion
    }
}
