using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Dialog
{
    public interface IDialogService
    {
        /// <summary>
        /// Takes the message first and the title second; completes when the alert is dismissed.
        /// </summary>
        Task ShowAlertAsync(string message, string title, string buttonLabel);
    }
}
