/*
 * Shows one question received through navigation data and routes the ask-a-question action by plan
 * status. Question and HasActivePlan are set only when the navigation data is a
 * QuestionDetailNavigationData. Any other value, including null, leaves them at null and false, so
 * the command then opens the plan information modal.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.NavigationHelpers;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;


namespace FenviLix.Mobile.ViewModels
{
    public class QuestionDetailViewModel : ViewModelBase
    {
        private ICommand _openSendQuestionCommand;
        private Question _question;
        private bool _hasActivePlan;


        #region Props

        public ICommand OpenSendQuestionCommand
        {
            get => _openSendQuestionCommand;
            set
            {
                if (Equals(_openSendQuestionCommand, value))
                    return;
                _openSendQuestionCommand = value;
                OnPropertyChanged(nameof(OpenSendQuestionCommand));
            }
        }

        public Question Question
        {
            get => _question;
            set
            {
                if (Equals(_question, value))
                    return;
                _question = value;
                OnPropertyChanged("Question");
            }
        }

        public bool HasActivePlan
        {
            get { return _hasActivePlan; }
            set
            {
                if (_hasActivePlan == value)
                    return;

                _hasActivePlan = value;
                OnPropertyChanged(nameof(HasActivePlan));
            }
        }

        #endregion Props

        public QuestionDetailViewModel(
            IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            // Starts with no question; the view must cope with null until navigation data arrives.
            Question = null;
            OpenSendQuestionCommand = new AsyncCommand(OpenSendQuestion);
        }


        public override void OnNavigationData(object navigationData)
        {
            // Other data types are ignored without throwing, but the base method still receives
            // the data.
            if (navigationData is QuestionDetailNavigationData navigation)
            {
                LoadQuestion(navigation.Question);
                HasActivePlan = navigation.HasActivePlan;
            }

            base.OnNavigationData(navigationData);
        }

        /// <summary>
        /// Adds nothing to the base; loading happens in OnNavigationData instead.
        /// </summary>
        public override Task InitializeAsync(object navigationData)
        {
            return base.InitializeAsync(navigationData);
        }


        #region Methods

        private void LoadQuestion(Question question)
        {
            // The assignment can only throw through a PropertyChanged handler of the bound view.
            // By then the new value is already stored in the field, and the error is just logged.
            try
            {
                Question = question;
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex);
            }
        }


        private async Task OpenSendQuestion()
        {
            // With an active plan the user goes straight to composing a question; otherwise, for
            // example when HasActivePlan is false, a modal explaining the plans opens instead.
            if (HasActivePlan)
                await NavigationService.NavigateToAsync<SendQuestionViewModel>();
            else
                await NavigationService.NavigateToModalAsync<TechnicalHelp.HelpBoardPlanInfoViewModel>();
        }

        #endregion
    }
}
