using Xamarin.Forms;

namespace FenviLix.Mobile.Views.TechnicalHelp
{
    public partial class ScheduledAttendancePlanInfoPage : ContentPage
    {
        /// <summary>
        /// Page has no behaviour of its own and no XAML: its InitializeComponent builds the layout in
        /// code.
        /// </summary>
        public ScheduledAttendancePlanInfoPage()
        {
            // Builds the controls in code; without this call the page renders empty.
            InitializeComponent();
        }
    }
}
