using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels.Base
{
    /// <summary>
    /// Base viewmodel for views
    /// </summary>
    public abstract class ViewModelBase : BindableObject
    {
        private bool _isBusy;

        protected readonly IDialogService DialogService;
        protected readonly INavigationService NavigationService;
        protected readonly ILoggerService LoggerService;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="loggerService">The logging service.</param>
        public ViewModelBase(IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService)
        {
            // Derived view models reach the dialog, navigation and logging services through these
            // fields.
            DialogService = dialogService;
            NavigationService = navigationService;
            LoggerService = loggerService;
        }
        /// <summary>
        /// Sets whether or not the current view model is busy processing
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                // Skips the change event when the value is the same, so bound busy indicators are
                // not refreshed for nothing.
                if (_isBusy == value)
                    return;

                _isBusy = value;

                // Raise Event
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsNotBusy));
            }
        }

        /// <summary>
        /// The inverse of IsBusy, raised together with it, for views that show content only when
        /// idle.
        /// </summary>
        public bool IsNotBusy => !IsBusy;

        /// <summary>
        /// It is called when we navigate to a viewmodel and pass data to it
        /// </summary>
        /// <param name="navigationData"></param>
        public virtual void OnNavigationData(object navigationData)
        {

        }

        /// <summary>
        /// Initializes the ViewModel with the given navigation data and implements the data loading logic.
        /// </summary>
        /// <param name="navigationData">Data that's passed to the instance via navigation. Can be null.</param>
        /// <returns>A Task that encapsulates the asynchronous operation.</returns>
        public virtual Task InitializeAsync(object navigationData)
        {
            // Default is a completed task, so view models that load nothing can be awaited without
            // overriding this.
            return Task.FromResult(false);
        }

        /// <summary>
        /// Shows a error message for lack of connection
        /// </summary>
        /// <returns></returns>
        protected async Task ShowNoInternetConnectionErrorMessage(string message)
        {
            // The caller's message is the alert body; the title and button come from shared
            // resources.
            await DialogService.ShowAlertAsync(message, Resources.ErrrorMessage_NoInternetConnectionTitle, Resources.GeneralOkButton);
        }

        /// <summary>
        /// Shows a generic error message
        /// </summary>
        /// <returns></returns>
        protected async Task ShowGenericErrorMessage(string message)
        {
            // The generic error description resource is used as the alert title here, with the
            // caller's message as the body.
            await DialogService.ShowAlertAsync(message, Resources.GeneralDialogErrorDescription, Resources.GeneralOkButton);
        }

    }
}
