using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views.TechnicalHelp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduledAttendancePlanInfoPage : ContentPage
    {
        /// <summary>
        /// Page has no behaviour of its own; content comes entirely from the XAML layout.
        /// </summary>
        public ScheduledAttendancePlanInfoPage()
        {
            // Builds the XAML-defined controls; without this call the page renders empty.
            InitializeComponent();
        }
    }
}
