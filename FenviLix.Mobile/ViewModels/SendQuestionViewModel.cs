/*
 * Backs a form where the user writes a question and sends it. The text lives in SendQuestion,
 * whose single rule rejects null or empty input. The send command validates first, then loads the
 * local user, creates the question through the question service, requests an email with the same
 * text, confirms with an alert and navigates back. Each step is awaited in turn, so a failure
 * stops the later ones. Connectivity failures get their own message, and any other exception shows
 * its message in a generic error. IsBusy covers both sending and initialization.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.CustomExceptions;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.EmailSender;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Questions;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.Validations;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;


namespace FenviLix.Mobile.ViewModels
{
    public class SendQuestionViewModel : ViewModelBase
    {
        private readonly IUserService _userService;
        private readonly IQuestionService _questionService;
        private readonly IEmailService _emailService;
        private readonly IDataBaseOperations _databaseService;

        /// <summary>
        /// Bindable flag forced to false in the constructor, like the one below.
        /// </summary>
        private bool _isTechnicalQuestion;
        private bool _isProductRequest;
        /// <summary>
        /// Turns true once InitializeAsync has finished, letting the view tell a ready form from
        /// one still loading.
        /// </summary>
        private bool _initialized;

        private ValidatableObject<string> _sendQuestion;
        private ICommand _sendQuestionCommand;


        #region Props

        public bool IsTechnicalQuestion
        {
            get { return _isTechnicalQuestion; }
            set
            {
                if (_isTechnicalQuestion == value)
                    return;

                _isTechnicalQuestion = value;
                OnPropertyChanged(nameof(IsTechnicalQuestion));
            }
        }

        public bool IsProductRequest
        {
            get { return _isProductRequest; }
            set
            {
                if (_isProductRequest == value)
                    return;

                _isProductRequest = value;
                OnPropertyChanged(nameof(IsProductRequest));
            }
        }

        public bool Initialized
        {
            get { return _initialized; }
            set
            {
                if (_initialized == value)
                    return;

                _initialized = value;
                OnPropertyChanged(nameof(Initialized));
            }
        }
        
        public ValidatableObject<string> SendQuestion
        {
            get => _sendQuestion;

            set
            {
                if (Equals(_sendQuestion, value))
                    return;
                _sendQuestion = value;
                OnPropertyChanged(nameof(SendQuestion));
            }
        }

        public ICommand SendQuestionCommand
        {
            get => _sendQuestionCommand;
            set
            {
                if (Equals(_sendQuestionCommand, value))
                    return;
                _sendQuestionCommand = value;
                OnPropertyChanged(nameof(SendQuestionCommand));
            }
        }
        #endregion Props

        public SendQuestionViewModel(IUserService userService,
            IQuestionService questionService,
            IEmailService emailService,
            IDataBaseOperations databaseService,
            IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            _databaseService = databaseService;
            _userService = userService;
            _questionService = questionService;
            _emailService = emailService;

            SendQuestionCommand = new AsyncCommand(SendQuestionToServer);

            IsTechnicalQuestion = false;
            IsProductRequest = false;
            // SendQuestion must exist before AddValidations runs, because that method adds its
            // rule to this object's Validations.
            SendQuestion = new ValidatableObject<string>();
            AddValidations();
        }


        public override async Task InitializeAsync(object navigationData)
        {
            // Without a try/finally, an exception from the base initialization leaves IsBusy true
            // and Initialized false.
            IsBusy = true;

            await base.InitializeAsync(navigationData);

            IsBusy = false;
            Initialized = true;
        }
        
        #region Methods

        private async Task SendQuestionToServer()
        {
            IsBusy = true;

            try
            {
                // An empty question fails validation; nothing is sent, and only the finally block
                // runs.
                if (Validate())
                {
                    await _userService.GetLocalUser();
                    // Order matters: the question is created before the email request. If the
                    // email call throws, the question already exists and the user still sees the
                    // generic error.
                    await _questionService.CreateQuestionAsync(SendQuestion.Value);
                    await _emailService.RequestQuestion(SendQuestion.Value);

                    await DialogService.ShowAlertAsync("Tu consulta fue enviada correctamente, contactaremos contigo en las próximas horas",
                        "Consulta enviada",
                        "OK");


                    // Navigating back waits for the alert task, so the screen stays until the
                    // alert call completes.
                    await NavigationService.NavigateBackAsync();
                }
            }
            catch (NotInternetConnectionException ex)
            {
                LoggerService.LogError(ex);
                await ShowNoInternetConnectionErrorMessage(ex.Message);
                // The return still runs the finally block, so IsBusy is lowered on every path.
                return;
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex);
                await ShowGenericErrorMessage(ex.Message);
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void AddValidations()
        {
            // Adds the one rule on the question text, with its Spanish failure message.
            SendQuestion.Validations.Add(new IsNotNullOrEmptyRule<string>() {ValidationMessage = "La consulta no puede ser vacía"});
        }

        private bool Validate()
        {
            return SendQuestion.Validate();
        }
        #endregion Methods
    }
}
