/*
 * Backs a popup that shows the legal warning web page from Constants.LegalWarningUrl. It shows a
 * loading message until the web view reports that navigation has finished. The close command
 * removes the popup from the navigation back stack.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Helpers;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class LegalWarningViewModel : ViewModelBase
    {
        string legalWarningUrl;

        public string LegalWarningUrl
        {
            get => legalWarningUrl;
            set
            {
                if (legalWarningUrl == value)
                    return;
                legalWarningUrl = value;
                OnPropertyChanged();
            }
        }

        bool showLoadingMessage;

        public bool ShowLoadingMessage
        {
            get => showLoadingMessage;
            set
            {
                if (showLoadingMessage == value)
                    return;
                showLoadingMessage = value;
                OnPropertyChanged();
            }
        }

        #region Commands

        /// <summary>
        /// Expression-bodied, so each read of this property or CloseCommand builds a new command
        /// instance.
        /// </summary>
        public ICommand WebViewNavigatedCommand => new AsyncCommand(NavigatedFinish);

        public ICommand CloseCommand => new AsyncCommand(ClosePopupAsync);
        #endregion

        public LegalWarningViewModel
        (
            IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService
        ) : base(dialogService, navigationService, loggerService)
        {
            // Set before the URL so the loading message is up from the start, and it stays until
            // NavigatedFinish runs.
            ShowLoadingMessage = true;
            LegalWarningUrl = Constants.LegalWarningUrl;
        }

        /// <summary>
        /// Only hides the loading message; the page's own content is not inspected.
        /// </summary>
        async Task NavigatedFinish()
        {
            ShowLoadingMessage = false;
        }

        async Task ClosePopupAsync()
        {
            await NavigationService.RemovePopUpFromBackStackAsync();
        }
    }
}
