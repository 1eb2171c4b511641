/*
 * Code-behind for a content view that exposes a bindable compare-plans command and runs it from a
 * tap handler.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Controls.Suscriptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShareSuscriptionPlans : ContentView
    {
        #region Bindable properties

        /// <summary>
        /// Registered with no default value, so the command stays null until a page binds or sets
        /// it.
        /// </summary>
        public static readonly BindableProperty ComparePlansCommandProperty = BindableProperty.Create("ComparePlansCommand", typeof(ICommand), typeof(ShareSuscriptionPlans));

        public ICommand ComparePlansCommand
        {
            get => (ICommand)GetValue(ComparePlansCommandProperty);
            set
            {
                // Skips SetValue and the extra notification when the same command is assigned.
                if (Equals(ComparePlansCommand, value))
                    return;

                SetValue(ComparePlansCommandProperty, value);
                OnPropertyChanged("ComparePlansCommand");
            }
        }

        #endregion

        public ShareSuscriptionPlans() { InitializeComponent(); }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // Taps are ignored when no command is bound or CanExecute returns false; null is
            // passed as the parameter in both calls.
            if (ComparePlansCommand != null && ComparePlansCommand.CanExecute(null))
                ComparePlansCommand.Execute(null);
        }
    }
}
