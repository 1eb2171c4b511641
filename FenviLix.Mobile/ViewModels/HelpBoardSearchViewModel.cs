/*
 * Backs a help-board search page. InitializeAsync copies the full question list and the plan flag
 * from the navigation data. Each change of search text filters that list through the search
 * service into QuestionsResult. Picking a result maps it back to its Question and opens the detail
 * page with that question and the same plan flag. QuestionsOrigin stays null until InitializeAsync
 * receives a QuestionSearchNavigationData, and it is the only source for both filtering and
 * lookup, so that call must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.NavigationHelpers;
using FenviLix.Mobile.Services;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class HelpBoardSearchViewModel : Base.ViewModelBase, Interfaces.IPageLifeCylceEvents
    {
        #region Variables

        private readonly ISearchService _searchService;

        /// <summary>
        /// Bound list of current matches; always replaced with a new list rather than edited in
        /// place, so every update raises a change notification.
        /// </summary>
        private List<SingleSearchItem> _questionsResult;
        
        /// <summary>
        /// Unfiltered questions from navigation; never shown directly, only searched and used to
        /// turn a selected SingleSearchItem back into a Question by Id.
        /// </summary>
        private List<Question> _questionsOrigin;
        
        private bool _setFocusOnSearch;
        private bool _isEmptySearchText;

        private bool _hasActivePlan;
        #endregion

        #region Properties

        public List<SingleSearchItem> QuestionsResult
        {
            get => _questionsResult;
            set
            {
                // For a List, Equals compares references, so reassigning the same instance is
                // skipped while any new list, even an equal one, notifies.
                if (Equals(_questionsResult, value))
                {
                    return;
                }

                _questionsResult = value;
                OnPropertyChanged();
            }
        }

        private List<Question> QuestionsOrigin
        {
            get => _questionsOrigin;
            set
            {
                if (Equals(_questionsOrigin, value))
                {
                    return;
                }

                _questionsOrigin = value;
                // TextChangedCommand builds a new Command on every read, so this notification
                // hands the view a fresh command object once the source list is set.
                OnPropertyChanged(nameof(TextChangedCommand));
                OnPropertyChanged();
            }
        }

        public bool SetFocusOnSearch
        {
            get => _setFocusOnSearch;
            set
            {
                if (_setFocusOnSearch == value)
                {
                    return;
                }

                _setFocusOnSearch = value;
                OnPropertyChanged();
            }
        }

        public bool IsEmptySearchText
        {
            get => _isEmptySearchText;
            set
            {
                if (_isEmptySearchText == value)
                {
                    return;
                }

                _isEmptySearchText = value;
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
        
        #endregion

        #region Commands

        /// <summary>
        /// The view passes the current search text as the command parameter.
        /// </summary>
        public ICommand TextChangedCommand => new Command<string>(SearchTextChanged);

        public ICommand GoBackCommand => new AsyncCommand(GoBack);

        /// <summary>
        /// The lambda runs as a fire-and-forget async delegate, so errors must be handled inside
        /// GoToQuestionDetail, which catches and reports them itself.
        /// </summary>
        public ICommand QuestionSelectedCommand
            => new Command<SingleSearchItem>(async (question) => { await GoToQuestionDetail(question); });

        #endregion

        #region Constructors

        public HelpBoardSearchViewModel(ISearchService searchService, IDialogService dialogService,
            INavigationService navigationService, ILoggerService loggerService)
            : base(dialogService, navigationService, loggerService)
        {
            _searchService = searchService;
            // Start with no results and the empty-text state, so the page shows its empty view
            // before any typing.
            QuestionsResult = new List<SingleSearchItem>();
            IsEmptySearchText = true;
        }

        #endregion

        #region InitializeAsync method

        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                if (navigationData is QuestionSearchNavigationData data)
                {
                    // ToList copies the questions into a List so Find can be used later; if this
                    // throws, the error is only logged and QuestionsOrigin stays null.
                    QuestionsOrigin = data.Questions.ToList();
                    HasActivePlan = data.HasActivePlan;
                }
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }

            // Runs even when the navigation data is missing or of another type.
            await base.InitializeAsync(navigationData);
        }

        #endregion

        #region SearchTextChanged method

        private void SearchTextChanged(string keywordSearch)
        {
            try
            {
                // Whitespace-only text such as "   " counts as empty: the service is not called
                // and results are cleared.
                if (!string.IsNullOrWhiteSpace(keywordSearch))
                {
                    IsEmptySearchText = false;
                    QuestionsResult = _searchService.GetQuestionsFilered(keywordSearch, QuestionsOrigin);
                }
                else
                {
                    IsEmptySearchText = true;
                    QuestionsResult = new List<SingleSearchItem>();
                }
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);

                // On a filtering failure, fall back to the empty state so stale matches from an
                // earlier search are not left on screen.
                IsEmptySearchText = true;
                QuestionsResult = new List<SingleSearchItem>();
            }
        }

        #endregion

        #region Methods

        public async Task GoToQuestionDetail(SingleSearchItem questionSelected)
        {
            try
            {
                // Find returns null when no question has the item's Id, and the detail page then
                // receives a null Question.
                var navigationData = new QuestionDetailNavigationData()
                {
                    Question = QuestionsOrigin.Find(x => x.Id == questionSelected.ItemId),
                    HasActivePlan = HasActivePlan
                };

                await NavigationService.NavigateToAsync<QuestionDetailViewModel>(navigationData);
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
                // A failed lookup or navigation is logged and reported with the generic error
                // dialog instead of propagating.
                await ShowGenericErrorMessage(Resources.GeneralDialogErrorDescription);
            }
        }

        private async Task GoBack()
        {
            await NavigationService.NavigateBackAsync();
        }

        public async Task OnAppearing()
        {
            // Asks the view to focus the search box; the setter notifies only on a change, so a
            // later appearance raises nothing while the flag is still true.
            SetFocusOnSearch = true;
        }

        /// <summary>
        /// Empty; present only to meet the page lifecycle interface the class implements.
        /// </summary>
        public void OnDisappearing()
        {
        }

        #endregion
    }
}
