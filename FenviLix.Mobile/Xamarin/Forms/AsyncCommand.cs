using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;

namespace Xamarin.Forms
{
    /// <summary>
    /// Runs its work once at a time: CanExecute is false while a run is in progress, and a call
    /// made meanwhile starts nothing.
    /// </summary>
    public class AsyncCommand : IAsyncCommand
    {
        private readonly Func<object, Task> _execute;
        private bool _isExecuting;

        public AsyncCommand(Func<Task> execute) : this(_ => execute())
        {
        }

        protected AsyncCommand(Func<object, Task> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return !_isExecuting;
        }

        /// <summary>
        /// The returned task carries the work's exception to whoever awaits it.
        /// </summary>
        public async Task ExecuteAsync(object args)
        {
            if (_isExecuting)
                return;

            _isExecuting = true;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            try
            {
                await _execute(args);
            }
            finally
            {
                _isExecuting = false;
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// ICommand.Execute returns nothing, so nobody can await it: an exception rethrown here
        /// would end the app. It is reported to the crash log, as LoggerService does, instead.
        /// </summary>
        public async void Execute(object parameter)
        {
            try
            {
                await ExecuteAsync(parameter);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }

    public class AsyncCommand<T> : AsyncCommand
    {
        public AsyncCommand(Func<T, Task> execute) : base(parameter => execute((T)parameter))
        {
        }
    }
}
