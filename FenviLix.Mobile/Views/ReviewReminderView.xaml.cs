using Rg.Plugins.Popup.Pages;
using FenviLix.Mobile.MarkupExtensions;
using FenviLix.Mobile.Services;
using FenviLix.Mobile.ViewModels;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms.Xaml;
using XamarinStyle = Xamarin.Forms.Style;

namespace FenviLix.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewReminderView : PopupPage
    {
        /// <summary>
        /// The caller must set BindingContext, since the buttons bind AppReviewCommand and
        /// SetNewReminderCommand and nothing here assigns one.
        /// </summary>
        public ReviewReminderView()
        {
            InitializeComponent();
        }
    }
}
