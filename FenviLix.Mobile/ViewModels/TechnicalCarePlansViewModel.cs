/*
 * Lists the attention plans read from the local database and opens a detail screen for the one
 * tapped, passing it as navigation data. The list is loaded in InitializeAsync. On failure the
 * error is logged and its message shown in an alert, and the collection stays null because the
 * constructor never creates one.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;


namespace FenviLix.Mobile.ViewModels
{
    public class TechnicalCarePlansViewModel : ViewModelBase
    {
        private readonly IDataBaseOperations _databaseService;

        private ObservableCollection<AttentionPlan> _technicalCarePlans;

        #region Props
        public ObservableCollection<AttentionPlan> TechnicalCarePlans
        {
            get => _technicalCarePlans;
            set
            {
                if (Equals(_technicalCarePlans, value))
                    return;
                _technicalCarePlans = value;
                OnPropertyChanged(nameof(TechnicalCarePlans));
            }
        }

        #endregion Props

        public TechnicalCarePlansViewModel(IDataBaseOperations databaseService, IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            _databaseService = databaseService;
        }

        #region Command
        public ICommand CloseCommand => new AsyncCommand(CloseScreen);

        /// <summary>
        /// The async lambda becomes async void inside Command, so whoever executes the command does
        /// not observe navigation errors.
        /// </summary>
        public ICommand TechnicalCarePlanSelectedCommand => new Command<AttentionPlan>(async (technicalCarePlan) =>
        {
            await GoToTechnicalCarePlanDetail(technicalCarePlan);
        });

        #endregion

        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                var technicalCarePlans = await _databaseService.GetAttentionPlanAsync();
                // Copies the results into a new collection and swaps it in, raising one
                // PropertyChanged.
                TechnicalCarePlans = new ObservableCollection<AttentionPlan>(technicalCarePlans);
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex);
                await DialogService.ShowAlertAsync(ex.Message, "Error", "OK");
            }

            // Runs whether loading succeeded or not.
            await base.InitializeAsync(navigationData);
        }

        #region Methods

        private async Task CloseScreen()
        {
            await NavigationService.NavigateBackAsync();
        }

        private async Task GoToTechnicalCarePlanDetail(AttentionPlan technicalCarePlan)
        {
            // The plan object is the navigation data that
            // TechnicalCarePlanDetailViewModel.InitializeAsync casts back to AttentionPlan; a null
            // parameter arrives there as null.
            await NavigationService.NavigateToAsync<TechnicalCarePlanDetailViewModel>(technicalCarePlan);
        }
        #endregion

    }
}
