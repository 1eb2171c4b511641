/*
 * Wraps the searchBar declared in the XAML as a reusable search box configured through four
 * bindable properties. The handlers for the bar's text-changed and focused events forward those
 * events to the bound TextChangedCommand and OnFocusCommand. Each command runs only when it is set
 * and its CanExecute allows it. Static change callbacks copy PlaceholderSearch onto the inner bar
 * and focus it when SetFocusOnInit becomes true.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchControl : ContentView
    {
        public SearchControl()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// No default value is given, so the command stays null until something binds it, and the
        /// text handler checks for that.
        /// </summary>
        public static readonly BindableProperty TextChangedCommandProperty =
            BindableProperty.Create(nameof(TextChangedCommand), typeof(ICommand), typeof(SearchControl));

        public ICommand TextChangedCommand
        {
            get => (ICommand) GetValue(TextChangedCommandProperty);
            set
            {
                // Bindings write through SetValue directly, so this equality check and the extra
                // notification apply only when code assigns the property.
                if (Equals(TextChangedCommand, value))
                    return;

                SetValue(TextChangedCommandProperty, value);
                OnPropertyChanged(nameof(TextChangedCommand));
            }
        }

        private void SearchContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The bar's current text is the command parameter. CanExecute sees the same text
            // first, so a command that refuses it is skipped.
            var searchText = searchBar.Text;

            if (TextChangedCommand != null && TextChangedCommand.CanExecute(searchText))
                TextChangedCommand.Execute(searchText);
        }

        public static readonly BindableProperty OnFocusCommandProperty =
            BindableProperty.Create(nameof(OnFocusCommand), typeof(ICommand), typeof(SearchControl));

        public ICommand OnFocusCommand
        {
            get => (ICommand) GetValue(OnFocusCommandProperty);
            set
            {
                if (Equals(OnFocusCommand, value))
                    return;

                SetValue(OnFocusCommandProperty, value);
                OnPropertyChanged(nameof(OnFocusCommand));
            }
        }

        private void SearchBar_Focused(object sender, FocusEventArgs e)
        {
            // The focus command gets null as its parameter for both CanExecute and Execute.
            if (OnFocusCommand != null && OnFocusCommand.CanExecute(null))
                OnFocusCommand.Execute(null);
        }

        /// <summary>
        /// The default is an empty string. The change callback is what copies each new value onto
        /// the inner bar's Placeholder.
        /// </summary>
        public static readonly BindableProperty PlaceholderSearchProperty = BindableProperty.Create(
            nameof(PlaceholderSearch),
            typeof(string),
            typeof(SearchControl),
            string.Empty,
            propertyChanged: PlaceholderSearchPropertyChanged);

        public string PlaceholderSearch
        {
            get => (string) GetValue(PlaceholderSearchProperty);
            set
            {
                if (string.Equals(PlaceholderSearch, value, StringComparison.Ordinal))
                    return;

                SetValue(PlaceholderSearchProperty, value);
                OnPropertyChanged(nameof(PlaceholderSearch));
            }
        }

        private static void PlaceholderSearchPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // If the callback is raised for an object that is not a SearchControl, it returns
            // without doing anything.
            var component = bindable as SearchControl;

            if (component == null)
                return;

            component.searchBar.Placeholder = (string)newValue;
        }

        /// <summary>
        /// The default is false, and the callback runs only when the value changes, so a control
        /// left at the default never takes focus this way.
        /// </summary>
        public static readonly BindableProperty SetFocusOnInitProperty = BindableProperty.Create(
            nameof(SetFocusOnInit),
            typeof(bool),
            typeof(SearchControl),
            false,
            propertyChanged: SetFocusOnInitPropertyChanged);

        public bool SetFocusOnInit
        {
            get => (bool) GetValue(SetFocusOnInitProperty);
            set
            {
                if (SetFocusOnInit == value)
                    return;

                SetValue(SetFocusOnInitProperty, value);
                OnPropertyChanged(nameof(SetFocusOnInit));
            }
        }

        private static void SetFocusOnInitPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var component = bindable as SearchControl;

            if (component == null)
                return;

            // Only a change to true calls Focus. Going from false to true focuses the bar, while
            // going from true to false leaves focus untouched.
            if ((bool)newValue)
            {
                component.searchBar.Focus();
            }
        }

        #endregion
    }
}
