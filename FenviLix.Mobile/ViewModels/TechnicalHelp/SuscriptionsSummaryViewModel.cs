/*
 * Backs the screen that lists the user's active technical-help plans. On initialization it asks
 * the technical-help service for the active plans. It maps each one into an
 * ExtendedTechnicalHelpPlanInfo, copying Id, the active flag and the start and end dates, and
 * publishes them as a new collection. Failures are logged and shown in a dialog, with a separate
 * message for lost connectivity, and IsBusy is cleared in every case. Pull-to-refresh reruns the
 * same load while toggling IsRefreshing. Selecting a plan opens the details screen modally with
 * that plan as its navigation data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials.Interfaces;
using FenviLix.Mobile.CustomExceptions;
using FenviLix.Mobile.Models.TechnicalHelp;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.TechnicalHelpServices;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels.TechnicalHelp
{
    public class SuscriptionsSummaryViewModel : ViewModelBase
    {
        private readonly ITechnicalHelpService _technicalService;
        private readonly IBrowser _browserService;

        /// <summary>
        /// Reset to 0 at the start of each load.
        /// </summary>
        private int _plansCount;

        public int PlansCount
        {
            get { return _plansCount; }
            set
            {
                if (_plansCount == value)
                {
                    return;
                }

                _plansCount = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ExtendedTechnicalHelpPlanInfo> _plans;

        public ObservableCollection<ExtendedTechnicalHelpPlanInfo> Plans
        {
            get { return _plans; }
            set
            {
                if (Equals(_plans, value))
                {
                    return;
                }

                _plans = value;
                OnPropertyChanged();
            }
        }

        private bool _isRefreshing;

        /// <summary>
        /// True while a pull-to-refresh reload runs; the list binds its spinner to it.
        /// </summary>
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                if (_isRefreshing == value)
                {
                    return;
                }

                _isRefreshing = value;
                OnPropertyChanged();
            }
        }

        #region Commands

        private ICommand _planSelectedCommand;

        public ICommand PlanSelectedCommand
        {
            get { return _planSelectedCommand; }
            set
            {
                if (Equals(_planSelectedCommand, value))
                {
                    return;
                }

                _planSelectedCommand = value;
                OnPropertyChanged();
            }
        }


        private ICommand _comparePlansCommand;

        public ICommand ComparePlansCommand
        {
            get { return _comparePlansCommand; }
            set
            {
                if (Equals(_comparePlansCommand, value))
                {
                    return;
                }

                _comparePlansCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand _refreshCommand;

        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
            set
            {
                if (Equals(_refreshCommand, value))
                {
                    return;
                }

                _refreshCommand = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public SuscriptionsSummaryViewModel(IDialogService dialogService, INavigationService navigationService,
            ILoggerService loggerService, ITechnicalHelpService technicalService, IBrowser browserService)
            : base(dialogService, navigationService, loggerService)
        {
            _technicalService = technicalService;
            _browserService = browserService;
            // Command<T> with an async lambda starts the navigation but does not itself await it.
            PlanSelectedCommand = new Command<ExtendedTechnicalHelpPlanInfo>(async plan => await GoToPlanDetails(plan));
            ComparePlansCommand = new AsyncCommand(GoToComparePlans);
            RefreshCommand = new AsyncCommand(RefreshPlans);

            // Starts empty so the list has a collection to bind to before the first load finishes.
            Plans = new ObservableCollection<ExtendedTechnicalHelpPlanInfo>();
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // The load runs before base initialization, so initialization completes only after the
            // list is filled or an error is shown.
            await LoadAsyncData();
            await base.InitializeAsync(navigationData);
        }

        private async Task LoadAsyncData()
        {
            // IsBusy is separate from IsRefreshing. An initial load sets only IsBusy, while a
            // refresh sets both.
            IsBusy = true;
            PlansCount = 0;

            try
            {
                var plans = await _technicalService.GetActivePlans();

                var col = new List<ExtendedTechnicalHelpPlanInfo>();

                foreach (var plan in plans)
                {
                    var item = new ExtendedTechnicalHelpPlanInfo()
                    {
                        Id = plan.Id,
                        IsActive = plan.IsActive,
                        InitialDate = plan.InitialDate,
                        EndDate = plan.EndDate,
                    };

                    col.Add(item);
                }

                // Assigned only after every plan is mapped. If the service call or the mapping
                // throws, this line is skipped and the previously shown plans remain.
                Plans = new ObservableCollection<ExtendedTechnicalHelpPlanInfo>(col);
            }
            catch (NotInternetConnectionException e)
            {
                LoggerService.LogError(e);
                await ShowNoInternetConnectionErrorMessage(e.Message);
            }
            catch (System.Exception e)
            {
                LoggerService.LogError(e);
                // Other errors show a generic dialog built from the general error-title resource
                // rather than the exception text.
                await ShowGenericErrorMessage(Resources.GeneralDialogErrorTitle);
            }
            finally
            {
                // Runs after success and after either handled error, so the busy flag is always
                // cleared.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Pull-to-refresh: reloads the plans and then stops the list's spinner.
        /// </summary>
        private async Task RefreshPlans()
        {
            IsRefreshing = true;
            await LoadAsyncData();
            // LoadAsyncData catches the exceptions raised by the service call, so a failed load
            // still reaches this line and the spinner stops.
            IsRefreshing = false;
        }

        private async Task GoToPlanDetails(ExtendedTechnicalHelpPlanInfo plan)
        {
            // The selected plan becomes the navigation data that
            // SuscriptionDetailsViewModel.OnNavigationData reads to fill its title, due date and
            // details.
            await NavigationService.NavigateToModalAsync<SuscriptionDetailsViewModel>(plan);
        }

        private async Task GoToComparePlans()
        {
            await _browserService.OpenAsync("https://www.fenvilix.es/asistencia-tecnica-y-ayuda/");
        }
    }
}
