/*
 * Backs a modal screen that lists scheduled-attendance plans and lets the user pick one. When
 * navigation data arrives, it builds a fixed in-memory list of three plans, publishes it as an
 * observable collection and selects the first. The plan-changed command keeps the IsSelected flags
 * consistent by marking only the plan whose Id matches the tapped item. The request command opens
 * a premium subscription page at an address that does not depend on the selection. The compare
 * command opens a comparison page, and close pops the modal.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials.Interfaces;
using FenviLix.Mobile.Models.TechnicalHelp;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels.TechnicalHelp
{
    public class ScheduledAttendancePlanInfoViewModel : ViewModelBase
    {
        private readonly IBrowser _browserService;

        /// <summary>
        /// Set to the first plan on load. It is held apart from the IsSelected flags on each plan,
        /// which OnPlanChanged updates.
        /// </summary>
        private ScheduledAttendancePlan _selectedPlan;

        public ScheduledAttendancePlan SelectedPlan
        {
            get { return _selectedPlan; }
            set
            {
                if (Equals(_selectedPlan, value))
                {
                    return;
                }

                _selectedPlan = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replaced as a whole on each load, so bindings get one PropertyChanged for the property
        /// rather than per-item collection events.
        /// </summary>
        private ObservableCollection<ScheduledAttendancePlan> _scheduleAttendancePlans;

        public ObservableCollection<ScheduledAttendancePlan> ScheduleAttendancePlans
        {
            get { return _scheduleAttendancePlans; }
            set
            {
                if (Equals(_scheduleAttendancePlans, value))
                {
                    return;
                }

                _scheduleAttendancePlans = value;
                OnPropertyChanged();
            }
        }

        #region Commands

        private ICommand _onPlanChangedCommand;

        public ICommand OnPlanChangedCommand
        {
            get { return _onPlanChangedCommand; }
            set
            {
                if (Equals(_onPlanChangedCommand, value))
                {
                    return;
                }

                _onPlanChangedCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand _requestAttendanceCommand;

        public ICommand RequestAttendanceCommand
        {
            get { return _requestAttendanceCommand; }
            set
            {
                if (Equals(_requestAttendanceCommand, value))
                {
                    return;
                }

                _requestAttendanceCommand = value;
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

        public ScheduledAttendancePlanInfoViewModel(IDialogService dialogService, INavigationService navigationService,
            ILoggerService loggerService, IBrowser browserService)
            : base(dialogService, navigationService, loggerService)
        {
            _browserService = browserService;
            // Command<T> passes the bound parameter, such as the tapped plan, straight to
            // OnPlanChanged and runs synchronously.
            OnPlanChangedCommand = new Command<ScheduledAttendancePlan>(item => OnPlanChanged(item));
            RequestAttendanceCommand = new AsyncCommand(GoToPaySite);
            CloseCommand = new AsyncCommand(GoBack);
            ComparePlansCommand = new AsyncCommand(GoToComparePlans);
        }

        public override void OnNavigationData(object navigationData)
        {
            // The list must be loaded first because SetSelectedPlan reads it. On first navigation
            // the collection is still null, so reversing these two calls would run FirstOrDefault
            // on null. The base handler runs after both.
            LoadScheduleAttendancePlans();
            SetSelectedPlan();
            base.OnNavigationData(navigationData);
        }

        private void LoadScheduleAttendancePlans()
        {
            // The plans are hard-coded with ids 1, 2 and 3, and only the second is flagged as
            // premium. The detail descriptions carry inline bold tags inside the text.
            var col = new List<ScheduledAttendancePlan>
            {
                new()
                {
                    Id = 1,
                    Title = "NORMAL",
                    PriceInfo = "9,50€",
                    Type = "Pago único",
                    PlanDetails = new List<PlanItemDetail>()
                    {
                        new() { Description = "Hasta <b>15 minutos de duración.</b>" },
                        new() { Description = "Solicitud atendida en un <b>plazo máximo de 72 horas.</b>" }
                    }
                },
                new()
                {
                    Id = 2,
                    Title = "PREMIUM",
                    PriceInfo = "95,00€",
                    Type = "Suscripción anual",
                    IsPremiumPlan = true,
                    PlanDetails = new List<PlanItemDetail>()
                    {
                        new()
                        {
                            Description =
                                "Todas las solicitudes de asistencia son tratadas <b>antes de 24 horas, de forma urgente y prioritaria.</b>"
                        },
                        new() { Description = "Dispones de <b>30 minutos mensuales.</b>" },
                        new() { Description = "Suscripción anual a Tablón de Ayuda incluida." },
                        new()
                        {
                            Description =
                                "<b>Gastos de envío gratuitos</b> para todas tus compras en la tienda FENVILIX.es."
                        },
                        new() { Description = "<b>Sin compromiso</b> de permanencia." }

                    }
                },
                new()
                {
                    Id = 3,
                    Title = "URGENTE",
                    PriceInfo = "29,50€",
                    Type = "Pago único",
                    PlanDetails = new List<PlanItemDetail>()
                    {
                        new() { Description = "Hasta <b>30 minutos de duración.</b>" },
                        new() { Description = "Solicitud atendida en un <b>plazo máximo de 24 horas.</b>" }
                    }
                }
            };
            // The new collection keeps the list order, so its first element is the plan with Id 1.
            ScheduleAttendancePlans = new ObservableCollection<ScheduledAttendancePlan>(col);
        }

        private void SetSelectedPlan()
        {
            // With the three plans above, this picks the plan with Id 1. On an empty collection it
            // would yield null.
            SelectedPlan = ScheduleAttendancePlans.FirstOrDefault();
        }

        private void OnPlanChanged(ScheduledAttendancePlan scheduledAttendancePlan)
        {
            // Clearing every flag first leaves exactly one plan marked after the next line. ToList
            // takes a snapshot so List.ForEach can be used on the observable collection.
            ScheduleAttendancePlans.ToList().ForEach(x => x.IsSelected = false);
            // The match is by Id, not by reference, so the stored instance is flagged even if the
            // parameter is a different object with the same Id. Example: tapping the plan with Id
            // 3 leaves plans 1 and 2 unflagged and flags plan 3.
            ScheduleAttendancePlans.FirstOrDefault(x => x.Id == scheduledAttendancePlan.Id).IsSelected = true;
        }

        private async Task GoToPaySite()
        {
            // Opens the premium subscription page. The address is fixed and does not read
            // SelectedPlan.
            await _browserService.OpenAsync("https://www.fenvilix.es/producto/suscripcion-anual-asistencia-tecnica-premium-para-piscinas/");
        }

        private async Task GoBack()
        {
            await NavigationService.PopModalAsync();
        }
        
        private async Task GoToComparePlans()
        {
            await _browserService.OpenAsync("https://www.fenvilix.es/asistencia-tecnica-y-ayuda/");
        }
    }
}
