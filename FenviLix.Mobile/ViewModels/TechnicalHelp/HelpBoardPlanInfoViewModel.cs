/*
 * Backs a modal screen describing the help-board plan through three commands that the view binds
 * to. The constructor wires each command to a private async handler. Closing pops the current
 * modal through the navigation service inherited from the base class. The other two commands open
 * fixed web pages through the injected browser service. No navigation data is read, and the
 * browser service is the only state the handlers share.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials.Interfaces;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels.TechnicalHelp
{
    public class HelpBoardPlanInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// Assigned once in the constructor and used by both page-opening handlers.
        /// </summary>
        private readonly IBrowser _browserService;

        #region Commands
        
        private ICommand _goToPaySiteCommand;

        /// <summary>
        /// Like the other command properties, the setter returns early when the same instance is
        /// assigned again, so no PropertyChanged is raised for it.
        /// </summary>
        public ICommand GoToPaySiteCommand
        {
            get { return _goToPaySiteCommand; }
            set
            {
                if (Equals(_goToPaySiteCommand, value))
                {
                    return;
                }

                _goToPaySiteCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand _closeCommand;

        public ICommand CloseCommand
        {
            get { return _closeCommand; }
            set
            {
                if (Equals(_closeCommand, value))
                {
                    return;
                }

                _closeCommand = value;
                OnPropertyChanged();
            }
        }


        private ICommand _comparePlansCommand;

        public ICommand ComparePlansCommand
        {
            get { return _comparePlansCommand; }
            set
            {
                if (Equals(_comparePlansCommand, value))
                {
                    return;
                }

                _comparePlansCommand = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public HelpBoardPlanInfoViewModel(IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService, IBrowser browserService)
            : base(dialogService, navigationService, loggerService)
        {
            _browserService = browserService;
            // The commands are created in the constructor, so they are in place before the view
            // binds to them.
            GoToPaySiteCommand = new AsyncCommand(GoToPaySite);
            CloseCommand = new AsyncCommand(GoBack);
            ComparePlansCommand = new AsyncCommand(GoToComparePlans);
        }

        private async Task GoBack()
        {
            // Pops rather than pushes, so closing returns to whatever page opened this one
            // modally.
            await NavigationService.PopModalAsync();
        }
        
        private async Task GoToPaySite()
        {
            // Opens the help-board purchase page at a fixed address that depends on no state.
            await _browserService.OpenAsync("https://www.fenvilix.es/producto/suscripcion-anual-al-tablon-de-ayuda-sobre-piscinas-para-consultas-personalizadas/");
        }

        private async Task GoToComparePlans()
        {
            // Opens the same comparison page that the other plan screens open.
            await _browserService.OpenAsync("https://www.fenvilix.es/asistencia-tecnica-y-ayuda/");
        }
    }
}
