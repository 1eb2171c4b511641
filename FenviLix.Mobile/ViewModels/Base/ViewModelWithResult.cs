using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using System;
using System.Threading.Tasks;

namespace FenviLix.Mobile.ViewModels.Base
{
    /// <summary>
    /// A ViewModel that can return a result
    /// </summary>
    /// <typeparam name="T">Result type.</typeparam>
    public class ViewModelWithResult<T> : ViewModelBase
    {

        /// <summary>
        /// Callback a caller sets to get the result back from this view model, often before
        /// navigating to it.
        /// </summary>
        private Action<T> _onResultAction;

        /// <summary>
        /// Action used to return a result
        /// </summary>
        public Action<T> OnResultAction
        {
            get => _onResultAction;
            set
            {
                // Delegate equality compares target and method, so setting the same handler again
                // raises no event.
                if (Equals(_onResultAction, value))
                    return;

                _onResultAction = value;

                // Raise Event
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Async version of the result callback, for callers that must await their handling of the
        /// result.
        /// </summary>
        private Func<T, Task> _onAsyncResultAction;
        /// <summary>
        /// Async action used to return a result.
        /// </summary>
        public Func<T, Task> OnAsyncResultAction
        {
            get => _onAsyncResultAction;
            set
            {
                if (Equals(_onAsyncResultAction, value))
                    return;

                _onAsyncResultAction = value;

                // Raise Event
                OnPropertyChanged();
            }
        }

        public ViewModelWithResult(IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService) :
            base(dialogService, navigationService, loggerService)
        {
        }
    }
}
