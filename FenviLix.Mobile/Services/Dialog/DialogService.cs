using System.Threading.Tasks;
using Xamarin.Forms;

namespace FenviLix.Mobile.Services.Dialog
{
    public class DialogService : IDialogService
    {
        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
            // DisplayAlert takes the title first, then the message.
            return Application.Current.MainPage.DisplayAlert(title, message, buttonLabel);
        }
    }
}
