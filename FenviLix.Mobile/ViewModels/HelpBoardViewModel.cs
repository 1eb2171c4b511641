/*
 * Runs the help board screen. On initialization it loads the user's help board plan and then the
 * question list. Each load has its own try/catch that logs the exception and shows a no-connection
 * or generic error dialog, so InitializeAsync itself does not fail on service errors. The plan
 * result sets HasActivePlan and the expiry fields. HasActivePlan is then copied into the
 * navigation data for the detail and search pages, and it decides where a new question request
 * goes. Pull to refresh reloads only the questions, through the same GetQuestions helper the
 * initial load uses.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.CustomExceptions;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.NavigationHelpers;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Questions;
using FenviLix.Mobile.Services.TechnicalHelpServices;
using FenviLix.Mobile.ViewModels.Base;
using FenviLix.Mobile.ViewModels.TechnicalHelp;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    /// <summary>
    /// Help board: loads the user's plan and the answered questions, and sends question requests
    /// either to the send page or to the plan info modal.
    /// </summary>
    public class HelpBoardViewModel : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// Supplies the question list for both the initial load and pull to refresh.
        /// </summary>
        private readonly IQuestionService _questionService;
        /// <summary>
        /// Supplies the help board plan, read only during InitializeAsync.
        /// </summary>
        private readonly ITechnicalHelpService _technicalService;
        private readonly IBrowser _browserService;

        /// <summary>
        /// Replaced as a whole on each load rather than edited in place, so the property's change
        /// notification is what rebinds the list.
        /// </summary>
        private ObservableCollection<Question> _questions;

        private bool _hasActivePlan;
        private bool _isRefreshing;
        private bool _isCloseToExpiring;

        /// <summary>
        /// Whole days until the plan's end date. It is set only when the plan has an end date, and
        /// otherwise keeps its previous value.
        /// </summary>
        private int _daysToExpire;

        private int _questionAnsweredsCount;

        /// <summary>
        /// Last plan returned by the service, or null when it returned none. If the lookup throws,
        /// the assignment never runs and the field keeps its earlier value.
        /// </summary>
        private Models.Api.PlanInfoResponse _helpBoardUserPlan;

        /// <summary>
        /// Plans with fewer than this many whole days left count as close to expiring.
        /// </summary>
        private const int DAY_TO_EXPIRE_LIMIT = 10;

        private ICommand _questionSelectedCommand;
        private ICommand _openSendQuestionCommand;
        private ICommand _onSearchFocusCommand;
        private ICommand _goToPlansCommand;
        private ICommand _refreshCommand;

        #endregion

        #region Properties

        /// <summary>
        /// Equals compares references here, so any newly built collection raises a change even when
        /// its items match the old ones.
        /// </summary>
        public ObservableCollection<Question> Questions
        {
            get => _questions;
            set
            {
                if (Equals(_questions, value))
                {
                    return;
                }

                _questions = value;
                OnPropertyChanged();
            }
        }

        public bool HasActivePlan
        {
            get => _hasActivePlan;
            set
            {
                if (_hasActivePlan == value)
                {
                    return;
                }

                _hasActivePlan = value;
                OnPropertyChanged();
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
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

        public bool IsCloseToExpiring
        {
            get => _isCloseToExpiring;
            set
            {
                if (_isCloseToExpiring == value)
                {
                    return;
                }

                _isCloseToExpiring = value;
                OnPropertyChanged();
            }
        }

        public int DaysToExpire
        {
            get => _daysToExpire;
            set
            {
                if (_daysToExpire == value)
                {
                    return;
                }

                _daysToExpire = value;
                OnPropertyChanged();
            }
        }

        public int QuestionAnsweredsCount
        {
            get => _questionAnsweredsCount;
            set
            {
                if (_questionAnsweredsCount == value)
                {
                    return;
                }

                _questionAnsweredsCount = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command setters are public, so replacing a command after construction still notifies
        /// bindings.
        /// </summary>
        public ICommand QuestionSelectedCommand
        {
            get => _questionSelectedCommand;
            set
            {
                if (Equals(_questionSelectedCommand, value))
                {
                    return;
                }

                _questionSelectedCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand OpenSendQuestionCommand
        {
            get => _openSendQuestionCommand;
            set
            {
                if (Equals(_openSendQuestionCommand, value))
                {
                    return;
                }

                _openSendQuestionCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand OnSearchFocusCommand
        {
            get => _onSearchFocusCommand;
            set
            {
                if (Equals(_onSearchFocusCommand, value))
                {
                    return;
                }

                _onSearchFocusCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand GoToPlansCommand
        {
            get => _goToPlansCommand;
            set
            {
                if (Equals(_goToPlansCommand, value))
                {
                    return;
                }
                
                _goToPlansCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand RefreshCommand
        {
            get => _refreshCommand;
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

        #region Constructors

        public HelpBoardViewModel(IQuestionService questionService, IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService, ITechnicalHelpService technicalService, IBrowser browserService) : base(
            dialogService, navigationService, loggerService)
        {
            _questionService = questionService;
            _technicalService = technicalService;
            _browserService = browserService;
            // Commands are created once here and kept in fields, so bindings keep the same
            // instances.
            QuestionSelectedCommand =
                new Command<Question>(async (question) => { await GoToQuestionDetail(question); });
            OpenSendQuestionCommand =
                new AsyncCommand(OpenSendQuestion);
            OnSearchFocusCommand =
                new AsyncCommand(GoToSearchQuestion);
            GoToPlansCommand =
                new AsyncCommand(GoToPlans);
            RefreshCommand =
                new AsyncCommand(RefreshQuestions);
        }

        #endregion

        #region InitializeAsync Method

        /// <summary>
        /// Both loaders catch their own exceptions, so the base InitializeAsync runs even when the
        /// plan or the question load fails.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            // The plan is loaded before the questions so HasActivePlan is known when the list is
            // shown and passed on.
            await LoadSuscriptionPlan();

            await LoadQuestions();

            await base.InitializeAsync(navigationData);
        }

        #endregion

        #region Methods

        private async Task LoadSuscriptionPlan()
        {
            IsBusy = true;
            // Reset first so a failed or empty plan lookup leaves the board in the no-plan state.
            HasActivePlan = false;

            try
            {
                // Awaited before any plan field is touched, so an exception leaves HasActivePlan
                // at the false set just above.
                _helpBoardUserPlan = await _technicalService.GetHelpBoardSuscriptionPlan();

                if (_helpBoardUserPlan != null)
                {
                    HasActivePlan = _helpBoardUserPlan.IsActive;

                    // With no end date, DaysToExpire and IsCloseToExpiring are not touched and
                    // keep whatever values they already had.
                    if (_helpBoardUserPlan.EndDate.HasValue)
                    {
                        // The cast truncates toward zero, e.g. 9.8 days left gives 9; an expired
                        // plan gives a negative count, which also counts as close to expiring.
                        DaysToExpire = (int) (_helpBoardUserPlan.EndDate.Value - DateTimeOffset.Now).TotalDays;
                        // Strictly less than the limit. Exactly 10 days left is not close to
                        // expiring; for example, 10.4 days truncates to 10 and gives false, while
                        // 9.9 truncates to 9 and gives true.
                        IsCloseToExpiring = DaysToExpire < DAY_TO_EXPIRE_LIMIT;
                    }
                }
            }
            catch (NotInternetConnectionException inetEx)
            {
                // The specific exception is caught before the general one; in the other order the
                // general catch would take it and the no-connection message would never show.
                LoggerService.LogError(inetEx);
                await ShowNoInternetConnectionErrorMessage(inetEx.Message);
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
                await ShowGenericErrorMessage(e.Message);
            }
            finally
            {
                // Each loader clears IsBusy in its own finally, so IsBusy goes false between the
                // plan load and the question load.
                IsBusy = false;
            }
        }

        private async Task LoadQuestions()
        {
            IsBusy = true;

            try
            {
                // Any exception from the service or from building the collection lands in the
                // catches below.
                await GetQuestions();
            }
            catch (NotInternetConnectionException inetEx)
            {
                LoggerService.LogError(inetEx);
                await ShowNoInternetConnectionErrorMessage(inetEx.Message);
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
                await ShowGenericErrorMessage(e.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Pull to refresh uses IsRefreshing rather than IsBusy so only the refresh indicator
        /// shows.
        /// </summary>
        private async Task RefreshQuestions()
        {
            // Not guarded against a refresh already running; IsRefreshing only drives the
            // indicator.
            IsRefreshing = true;

            try
            {
                await GetQuestions();
            }
            catch (NotInternetConnectionException inetEx)
            {
                LoggerService.LogError(inetEx);
                await ShowNoInternetConnectionErrorMessage(inetEx.Message);
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
                await ShowGenericErrorMessage(e.Message);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private async Task GetQuestions()
        {
            // The properties are assigned only after this await succeeds, so on failure the
            // previous list and count stay on screen.
            var result = await _questionService.GetQuestionsAsync();

            // Holds the total number of questions returned; nothing here filters by answer state.
            QuestionAnsweredsCount = result.Count();
            // Count and the collection constructor both read the same result from the service.
            Questions = new ObservableCollection<Question>(result);
        }


        /// <summary>
        /// Passes the tapped question object as it is, with no lookup by id. There is no try/catch
        /// here, so navigation errors go back to the command that called it.
        /// </summary>
        public async Task GoToQuestionDetail(Question questionSelected)
        {
            var navigationData = new QuestionDetailNavigationData
            {
                Question = questionSelected,
                HasActivePlan = HasActivePlan
            };

            await NavigationService.NavigateToAsync<QuestionDetailViewModel>(navigationData);
        }

        /// <summary>
        /// Without an active plan the user is shown plan information in a modal instead of the send
        /// question page.
        /// </summary>
        private async Task OpenSendQuestion()
        {
            // Reflects the plan as of the last InitializeAsync. Refresh reloads only questions, so
            // a plan change shows up here only after the page initializes again.
            if (HasActivePlan)
            {
                await NavigationService.NavigateToAsync<SendQuestionViewModel>();
            }
            else
            {
                await NavigationService.NavigateToModalAsync<HelpBoardPlanInfoViewModel>();
            }
        }

        /// <summary>
        /// Passes the current list, which the search page copies, so search covers only questions
        /// already loaded.
        /// </summary>
        public async Task GoToSearchQuestion()
        {
            // Questions stays null until the first successful load. The search page's ToList then
            // throws, and that exception is logged inside its InitializeAsync.
            var navigationData = new QuestionSearchNavigationData
            {
                Questions = Questions,
                HasActivePlan = HasActivePlan
            };

            await NavigationService.NavigateToAsync<HelpBoardSearchViewModel>(navigationData);
        }

        private async Task GoToPlans()
        {
            // Open to users with or without an active plan.
            await NavigationService.NavigateToAsync<SuscriptionsSummaryViewModel>();
        }

        #endregion
    }
}
