/*
 * A Xamarin.Forms page that does nothing beyond loading its XAML layout.
 */
using Xamarin.Forms;

namespace FenviLix.Mobile.Views
{
    public partial class QuestionDetailView : ContentPage
    {
        public QuestionDetailView()
        {
            InitializeComponent();
        }
    }
}
