/*
 * Backs a modal screen that shows the details of one plan the user holds. The caller passes an
 * ExtendedTechnicalHelpPlanInfo as navigation data. Its title and description fill Title and
 * DueDate, and its Id chooses which fixed set of detail lines and which subscription address to
 * load. GoToWebPlanCommand later opens whatever address that choice stored in SuscriptionUrl, so
 * it relies on the navigation data having been handled first. Close pops the modal.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials.Interfaces;
using FenviLix.Mobile.Models.TechnicalHelp;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;
using FenviLix.Mobile.Models.Enums;

namespace FenviLix.Mobile.ViewModels.TechnicalHelp
{
    public class SuscriptionDetailsViewModel : ViewModelBase
    {
        private readonly IBrowser _browserService;

        private ObservableCollection<PlanItemDetail> _planDetails;

        public ObservableCollection<PlanItemDetail> PlanDetails
        {
            get { return _planDetails; }
            set
            {
                if (Equals(_planDetails, value))
                {
                    return;
                }

                _planDetails = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// string.Equals compares ordinally, so assigning identical text, or null over null, raises
        /// no notification.
        /// </summary>
        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value))
                {
                    return;
                }

                _title = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Filled from the plan's Description rather than from a date field, so whatever text the
        /// caller put there is shown here.
        /// </summary>
        private string _dueDate;

        public string DueDate
        {
            get { return _dueDate; }
            set
            {
                if (string.Equals(_dueDate, value))
                {
                    return;
                }

                _dueDate = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Written by whichever Load method runs and read by GoToPaySite. It stays null until
        /// navigation data of the expected type arrives.
        /// </summary>
        private string _suscriptionUrl;

        public string SuscriptionUrl
        {
            get { return _suscriptionUrl; }
            set
            {
                if (string.Equals(_suscriptionUrl, value))
                {
                    return;
                }

                _suscriptionUrl = value;
                OnPropertyChanged();
            }
        }

        #region Commands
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
        
        private ICommand _goToWebPlanCommand;
        public ICommand GoToWebPlanCommand
        {
            get { return _goToWebPlanCommand; }
            set
            {
                if (Equals(_goToWebPlanCommand, value))
                {
                    return;
                }

                _goToWebPlanCommand = value;
                OnPropertyChanged();
            }
        }
        #endregion

        public SuscriptionDetailsViewModel(IDialogService dialogService, INavigationService navigationService,
            ILoggerService loggerService, IBrowser browserService)
            : base(dialogService, navigationService, loggerService)
        {
            _browserService = browserService;
            CloseCommand = new AsyncCommand(GoBack);
            GoToWebPlanCommand = new AsyncCommand(GoToPaySite);
        }

        public override void OnNavigationData(object navigationData)
        {
            // Navigation data of any other type, including null, leaves every property unchanged,
            // but the base handler still runs.
            if (navigationData is ExtendedTechnicalHelpPlanInfo planInfo)
            {
                Title = planInfo.Title;
                DueDate = planInfo.Description;

                // Only the help-board id chooses the help-board details. Every other id, known or
                // not, falls to the scheduled-attendance branch. Example: an Id equal to
                // (int)TechnicalPlanType.HelpBoard loads three lines, and any other Id loads five.
                if (planInfo.Id == (int)TechnicalPlanType.HelpBoard)
                {
                    LoadHelpBoardPlanDetails();
                }
                else
                {
                    LoadScheduleAttendancePlanDetails();
                }
            }

            base.OnNavigationData(navigationData);
        }

        private void LoadHelpBoardPlanDetails()
        {
            var list = new List<PlanItemDetail>()
            {
                new() { Description = "Realiza <b>consulta ilimitadas.</b>" },
                new() { Description = "Tendrás <b>respuestas personalizadas de nuestros técnicos</b> vía email." },
                new() { Description = "Recibirás la respuesta <b>antes de 72 horas.</b>" },
            };

            // The detail lines and the address are set in the same branch, so the lines shown and
            // the page the web command opens always belong to the same plan type.
            PlanDetails = new ObservableCollection<PlanItemDetail>(list);
            SuscriptionUrl =
                "https://www.fenvilix.es/producto/suscripcion-anual-al-tablon-de-ayuda-sobre-piscinas-para-consultas-personalizadas/";
        }

        private void LoadScheduleAttendancePlanDetails()
        {
            var list = new List<PlanItemDetail>()
            {
                new() { Description = "Dispones de <b>30 minutos mensuales.</b>" },
                new()
                {
                    Description =
                        "Todas las solicitudes de asistencia son tratadas <b>antes de 24 horas, de forma urgente y prioritaria.</b>"
                },
                new() { Description = "<b>Suscripción anual a Tablón de Ayuda incluida.</b>" },
                new()
                {
                    Description =
                        "<b>Gastos de envío gratuitos</b> para todas tus compras en la tienda FENVILIX.es."
                },
                new() { Description = "<b>Sin compromiso</b> de permanencia." },
            };

            PlanDetails = new ObservableCollection<PlanItemDetail>(list);
            SuscriptionUrl =
                "https://www.fenvilix.es/producto/suscripcion-anual-asistencia-tecnica-premium-para-piscinas/";
        }

        private async Task GoToPaySite()
        {
            // SuscriptionUrl is read when the command runs, so it opens the address chosen in
            // OnNavigationData.
            await _browserService.OpenAsync(SuscriptionUrl);
        }

        private async Task GoBack()
        {
            await NavigationService.PopModalAsync();
        }
    }
}
