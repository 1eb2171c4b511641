/*
 * WebView that turns its Navigating and Navigated events into calls on two bindable commands,
 * passing each event's arguments as the command parameter.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace FenviLix.Mobile.Controls
{
    public class CustomWebView : WebView
    {
        public CustomWebView()
        {
            // The handlers read the command when the event fires, so a command bound or replaced
            // after construction is still used. A null command, or CanExecute returning false,
            // skips the call.
            Navigating += (s, e) =>
            {
                if (NavigatingCommand?.CanExecute(e) ?? false) NavigatingCommand.Execute(e);
            };
            Navigated += (s, e) =>
            {
                if (NavigatedCommand?.CanExecute(e) ?? false) NavigatedCommand.Execute(e);
            };
        }

        public static readonly BindableProperty NavigatingCommandProperty =
            BindableProperty.Create(nameof(NavigatingCommand), typeof(ICommand), typeof(CustomWebView));

        public static readonly BindableProperty NavigatedCommandProperty =
            BindableProperty.Create(nameof(NavigatedCommand), typeof(ICommand), typeof(CustomWebView));

        /// <summary>
        /// The setter skips SetValue when the same instance is assigned again.
        /// </summary>
        public ICommand NavigatingCommand
        {
            get => (ICommand)GetValue(NavigatingCommandProperty);
            set
            {
                if (Equals(NavigatingCommand, value)) return;
                SetValue(NavigatingCommandProperty, value);
                OnPropertyChanged(nameof(NavigatingCommand));
            }
        }

        public ICommand NavigatedCommand
        {
            get => (ICommand)GetValue(NavigatedCommandProperty);
            set
            {
                if (Equals(NavigatedCommand, value)) return;
                SetValue(NavigatedCommandProperty, value);
                OnPropertyChanged(nameof(NavigatedCommand));
            }
        }
    }
}
