/*
 * Starts a video-call support request by opening a WhatsApp link that is addressed to a fixed
 * number and carries a prefilled message with the user's name. It also offers a jump to the
 * subscriptions summary. The name is read from settings on each request, so a changed name is
 * picked up the next time. If launching fails, the error is logged and a localized WhatsApp
 * problem message is shown.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.ViewModels.TechnicalHelp;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;


namespace FenviLix.Mobile.ViewModels
{
    public class ScheduleAttendanceContactViewModel : ViewModelBase
    {
        private readonly ISettingsService _settingService;
        private readonly ILauncher _launcherService;

        private ICommand _requestForContactCommand;
        private ICommand _goToPlansCommand;


        #region Props

        public ICommand RequestForContactCommand
        {
            get { return _requestForContactCommand; }
            set
            {
                if (Equals(_requestForContactCommand, value))
                    return;
                _requestForContactCommand = value;
                OnPropertyChanged(nameof(RequestForContactCommand));
            }
        }

        public ICommand GoToPlansCommand
        {
            get { return _goToPlansCommand; }
            set
            {
                if (Equals(_goToPlansCommand, value))
                    return;
                _goToPlansCommand = value;
                OnPropertyChanged(nameof(GoToPlansCommand));
            }
        }

        #endregion Props

        public ScheduleAttendanceContactViewModel(
            ISettingsService settingService,
            IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService,
            ILauncher launcherService) : base(
            dialogService,
            navigationService, loggerService)
        {
            _settingService = settingService;
            _launcherService = launcherService;

            RequestForContactCommand = new AsyncCommand(RequestForContact);
            GoToPlansCommand = new AsyncCommand(GoToPlans);
        }


        #region Methods

        private async Task RequestForContact()
        {
            // Read outside the try block, so an exception from the settings service is neither
            // logged nor shown here.
            string userName = _settingService.UserName;

            try
            {
                // The phone constant is appended without escaping, so it must already be valid
                // inside a URL query.
                var whatsAppUrl = "whatsapp://send?phone=" + Helpers.Constants.WHATSAPP_SACHEDULE_ATTENDANCE_CONTACT;

                // The message is URL-encoded, so spaces, accents, '&' or '#' in the name keep the
                // link whole.
                var text = $"Hola mi nombre es: {userName}, Solicito una asistenca técnica por vídeo llamada." +
                           $"Quedo a la espera de la respuesta de un técnico de FENVILIX." +
                           "Gracias!";

                // The text always contains literal sentences, so this check always passes and the
                // text parameter is always added.
                if (!string.IsNullOrWhiteSpace(text))
                {
                    whatsAppUrl += "&text=" + System.Uri.EscapeDataString(text);
                }

                await _launcherService.OpenAsync(whatsAppUrl);
            }
            catch (System.Exception ex)
            {
                LoggerService.LogError(ex);
                await ShowGenericErrorMessage(Resources.ScheduleAttendanceWhatsAppProblems);
            }
        }

        /// <summary>
        /// Opens the subscriptions summary screen with no navigation data.
        /// </summary>
        private async Task GoToPlans()
        {
            await NavigationService.NavigateToAsync<SuscriptionsSummaryViewModel>();
        }

        #endregion
    }
}
