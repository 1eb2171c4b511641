/*
 * Collects four pool water readings (pH, chlorine, alkalinity, stabilizer) either by tapping one
 * entry in each of four fixed scales or by typing numbers, sends them to the water analysis
 * service, and navigates according to the result. MeasurementByManual picks the mode. In colour
 * mode, Validate both checks the input and copies each list's selected entry into the matching
 * *ColorSelected property that DoWaterAnalysis then reads, so validation must run before any value
 * is read. The constructor builds the scales and attaches the text-field rules, and
 * InitializeAsync loads the pool capacity label. A summary where every check passes leads to the
 * congratulations screen; any other summary leads to the recommendations screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.NavigationHelpers;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.WaterAnalysis;
using FenviLix.Mobile.Utils;
using FenviLix.Mobile.Validations;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class WaterAnalysisTakeMeasurementsViewModel : ViewModelBase
    {
        #region Private members

        private readonly IDataBaseOperations _databaseService;
        private readonly IWaterAnalysisService _waterAnalysisService;
        /// <summary>
        /// False means colour mode, which is therefore the starting mode.
        /// </summary>
        private bool _measurementByManual;
        /// <summary>
        /// Holds the value typed in manual mode. AddValidations attaches its rules to this exact
        /// instance, so an object assigned later through the Ph-style setters would carry no rules.
        /// </summary>
        private ValidatableObject<string> _ph = new ValidatableObject<string>();
        private ValidatableObject<string> _chlorine = new ValidatableObject<string>();
        private ValidatableObject<string> _alkalinity = new ValidatableObject<string>();
        private ValidatableObject<string> _stabilizer = new ValidatableObject<string>();
        /// <summary>
        /// The Selected flag on these entries is the only record of what the user tapped in colour
        /// mode.
        /// </summary>
        private IList<WaterQualityParameter> _pHValues;
        private IList<WaterQualityParameter> _chlorineValues;
        private IList<WaterQualityParameter> _alkalinityValues;
        private IList<WaterQualityParameter> _stabilizerValues;
        /// <summary>
        /// Set only by Validate in colour mode and read by DoWaterAnalysis; it is null when nothing
        /// in that scale is selected.
        /// </summary>
        private WaterQualityParameter _pHColorSelected;
        private WaterQualityParameter _chlorineColorSelected;
        private WaterQualityParameter _alkalinityColorSelected;
        private WaterQualityParameter _stabilizerColorSelected;
        private string _poolCapacity;

        #endregion

        #region Public members

        public bool MeasurementByManual
        {
            get => _measurementByManual;
            // Besides its own change, this raises MeasurementByColors, which is derived from this
            // flag and has no setter. It also raises ChangeTabbedCommand so bindings fetch that
            // command again.
            set
            {
                if (_measurementByManual == value) return;
                _measurementByManual = value;
                OnPropertyChanged(nameof(MeasurementByColors));
                OnPropertyChanged(nameof(ChangeTabbedCommand));
                OnPropertyChanged(nameof(MeasurementByManual));
            }
        }

        public bool MeasurementByColors => !MeasurementByManual;

        public ValidatableObject<string> Ph
        {
            get => _ph;
            set
            {
                if (Equals(_ph, value)) return;
                _ph = value;
                OnPropertyChanged();
            }
        }

        public ValidatableObject<string> Chlorine
        {
            get => _chlorine;
            set
            {
                if (Equals(_chlorine, value)) return;
                _chlorine = value;
                OnPropertyChanged();
            }
        }

        public ValidatableObject<string> Alkalinity
        {
            get => _alkalinity;
            set
            {
                if (Equals(_alkalinity, value)) return;
                _alkalinity = value;
                OnPropertyChanged();
            }
        }

        public ValidatableObject<string> Stabilizer
        {
            get => _stabilizer;
            set
            {
                if (Equals(_stabilizer, value)) return;
                _stabilizer = value;
                OnPropertyChanged();
            }
        }

        public IList<WaterQualityParameter> PHValues
        {
            get => _pHValues;
            set
            {
                // Raising PHSelected makes bindings re-read this scale's selection command
                // together with the new list.
                if (Equals(_pHValues, value)) return;
                _pHValues = value;
                OnPropertyChanged(nameof(PHSelected));
                OnPropertyChanged();
            }
        }

        public IList<WaterQualityParameter> ChlorineValues
        {
            get => _chlorineValues;
            set
            {
                if (Equals(_chlorineValues, value)) return;
                _chlorineValues = value;
                OnPropertyChanged(nameof(ChlorineSelected));
                OnPropertyChanged();
            }
        }

        public IList<WaterQualityParameter> AlkalinityValues
        {
            get => _alkalinityValues;
            set
            {
                if (Equals(_alkalinityValues, value)) return;
                _alkalinityValues = value;
                OnPropertyChanged(nameof(AlkalinitySelected));
                OnPropertyChanged();
            }
        }

        public IList<WaterQualityParameter> StabilizerValues
        {
            get => _stabilizerValues;
            set
            {
                if (Equals(_stabilizerValues, value)) return;
                _stabilizerValues = value;
                OnPropertyChanged(nameof(StabilizerSelected));
                OnPropertyChanged();
            }
        }

        public WaterQualityParameter PHColorSelected
        {
            get => _pHColorSelected;
            set
            {
                if (Equals(_pHColorSelected, value)) return;
                _pHColorSelected = value;
                OnPropertyChanged();
            }
        }

        public WaterQualityParameter ChlorineColorSelected
        {
            get => _chlorineColorSelected;
            set
            {
                if (Equals(_chlorineColorSelected, value)) return;
                _chlorineColorSelected = value;
                OnPropertyChanged();
            }
        }

        public WaterQualityParameter AlkalinityColorSelected
        {
            get => _alkalinityColorSelected;
            set
            {
                if (Equals(_alkalinityColorSelected, value)) return;
                _alkalinityColorSelected = value;
                OnPropertyChanged();
            }
        }

        public WaterQualityParameter StabilizerColorSelected
        {
            get => _stabilizerColorSelected;
            set
            {
                if (Equals(_stabilizerColorSelected, value)) return;
                _stabilizerColorSelected = value;
                OnPropertyChanged();
            }
        }

        public string PoolCapacity
        {
            get => _poolCapacity;
            set
            {
                if (string.Equals(_poolCapacity, value, StringComparison.Ordinal)) return;
                _poolCapacity = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Like every command in this class, this is an expression-bodied property, so each read
        /// builds a new command object. A change notification for a command name therefore gives
        /// the binding a fresh instance.
        /// </summary>
        public System.Windows.Input.ICommand ChangeTabbedCommand => new Command(() =>
        {
            ChangeTabbed();
        });

        /// <summary>
        /// Validation, the service call and navigation all happen inside DoWaterAnalysis, which
        /// also catches any error.
        /// </summary>
        public System.Windows.Input.ICommand DoWaterAnalysisCommand => new AsyncCommand(DoWaterAnalysis);

        public System.Windows.Input.ICommand CloseCommand => new AsyncCommand(CloseScreen);

        /// <summary>
        /// Receives the tapped pH entry and toggles it within the pH list. The list field is read
        /// when the command runs, not when the command is built.
        /// </summary>
        public System.Windows.Input.ICommand PHSelected => new Command<WaterQualityParameter>((v) =>
        {
            WaterQualityParemeterSelected(_pHValues, v);
        });

        public System.Windows.Input.ICommand ChlorineSelected => new Command<WaterQualityParameter>((v) =>
        {
            WaterQualityParemeterSelected(_chlorineValues, v);
        });

        public System.Windows.Input.ICommand AlkalinitySelected => new Command<WaterQualityParameter>((v) =>
        {
            WaterQualityParemeterSelected(_alkalinityValues, v);
        });

        public System.Windows.Input.ICommand StabilizerSelected => new Command<WaterQualityParameter>((v) =>
        {
            WaterQualityParemeterSelected(_stabilizerValues, v);
        });

        public System.Windows.Input.ICommand GoToProfileCommand => new AsyncCommand(GoToProfile);
        #endregion

        #region Constructor

        public WaterAnalysisTakeMeasurementsViewModel(IWaterAnalysisService waterAnalysisService,
                                                      IDataBaseOperations databaseService,
                                                      IDialogService dialogService,
                                                      INavigationService navigationService,
                                                      ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            _waterAnalysisService = waterAnalysisService;
            _databaseService = databaseService;
            // Scales are built before the rules are added. Neither step uses the injected
            // services, which are first used by InitializeAsync and by user actions.
            SetWaterAnalysisDefaultValues();
            AddValidations();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// If loading the capacity label fails, the error is logged and rethrown, so
        /// base.InitializeAsync is not reached.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                await SetPoolInfo();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
                throw e;
            }
            await base.InitializeAsync(navigationData);
        }

        #endregion

        #region private methods
        private async Task SetPoolInfo()
        {
            double capacity = await _databaseService.GetPoolCapacityPremiumProfile();
            // string.Format uses the current culture, so a capacity of 45.5 can render as 45,5 on
            // a Spanish-locale device.
            PoolCapacity = string.Format("Mi Piscina de {0} m3. Ver info >", capacity);
        }

        /// <summary>
        /// Every entry starts unselected, so colour mode fails validation until one entry in each
        /// of the four scales has been tapped.
        /// </summary>
        private void SetWaterAnalysisDefaultValues()
        {
            PHValues = new List<WaterQualityParameter>
            {
                new WaterQualityParameter{Value = (float)6.2, Selected = false, Description = "6.2 LOW"},
                new WaterQualityParameter{Value = (float)6.8, Selected = false, Description = "6.8 LOW"},
                new WaterQualityParameter{Value = (float)7.2, Selected = false, Description = "7.2 OK"},
                new WaterQualityParameter{Value = (float)7.8, Selected = false, Description = "7.8 HIGH"},
                new WaterQualityParameter{Value = (float)8.3, Selected = false, Description = "8.3 HIGH"}
            };
            ChlorineValues = new List<WaterQualityParameter>
            {
                new WaterQualityParameter{Value = (float)0, Selected = false, Description = "0 LOW"},
                new WaterQualityParameter{Value = (float)0.5, Selected = false, Description = "0.5 LOW"},
                new WaterQualityParameter{Value = (float)1.0, Selected = false, Description = "1 OK"},
                new WaterQualityParameter{Value = (float)3, Selected = false, Description = "3 OK"},
                new WaterQualityParameter{Value = (float)5, Selected = false, Description = "5 HIGH"},
                new WaterQualityParameter{Value = (float)10, Selected = false, Description = "10 HIGH"}
            };
            AlkalinityValues = new List<WaterQualityParameter>
            {
                new WaterQualityParameter{Value = (float)0, Selected = false, Description = "0 LOW"},
                new WaterQualityParameter{Value = (float)40, Selected = false, Description = "40 LOW"},
                new WaterQualityParameter{Value = (float)80, Selected = false, Description = "80 OK"},
                new WaterQualityParameter{Value = (float)120, Selected = false, Description = "120 OK"},
                new WaterQualityParameter{Value = (float)180, Selected = false, Description = "180 HIGH"},
                new WaterQualityParameter{Value = (float)240, Selected = false, Description = "240 HIGH"}
            };
            // The second entry has a Value of 40 while its Description shows a range; only the
            // Value reaches the analysis.
            StabilizerValues = new List<WaterQualityParameter>
            {
                new WaterQualityParameter{Value = (float)0, Selected = false, Description = "0 LOW"},
                new WaterQualityParameter{Value = (float)40, Selected = false, Description = "30-50 OK IDEAL"},
                new WaterQualityParameter{Value = (float)100, Selected = false, Description = "100 OK"},
                new WaterQualityParameter{Value = (float)150, Selected = false, Description = "150 HIGH"},
                new WaterQualityParameter{Value = (float)300, Selected = false, Description = "300 HIGH"}
            };

        }

        /// <summary>
        /// Flips the mode, and the setter raises the dependent notifications. Typed values and
        /// tapped selections from the other mode are kept, not cleared.
        /// </summary>
        private void ChangeTabbed()
        {
            if (MeasurementByManual)
            {
                MeasurementByManual = false;
            }
            else
            {
                MeasurementByManual = true;
            }
        }

        private async Task DoWaterAnalysis()
        {
            try
            {
                // Validate must run first: in colour mode it fills the *ColorSelected fields read
                // below, which would otherwise be null or left from an earlier run.
                if (Validate())
                {
                    IsBusy = true;
                    // Colour mode uses the selected scale entry's Value and manual mode uses the
                    // parsed text. In colour mode the text fields are ignored even if filled.
                    var stabilizerValue = MeasurementByColors ? _stabilizerColorSelected.Value : ConverterUtil.GetStringToDouble(Stabilizer.Value);
                    var chlorineValue = MeasurementByColors ? _chlorineColorSelected.Value : ConverterUtil.GetStringToDouble(Chlorine.Value);
                    var alkalityValue = MeasurementByColors ? _alkalinityColorSelected.Value : ConverterUtil.GetStringToDouble(Alkalinity.Value);
                    var phValue = MeasurementByColors ? _pHColorSelected.Value : ConverterUtil.GetStringToDouble(Ph.Value);
                    // The service takes the readings in the order stabilizer, alkalinity, pH,
                    // chlorine, which differs from the order they are computed above.
                    WaterAnalysisSummary waterAnalysisSummary = await _waterAnalysisService.DoWaterAnalysis(stabilizerValue, alkalityValue, phValue, chlorineValue);
                    // Cleared before navigating. The catch block clears it too, so a failed call
                    // does not leave the busy state on.
                    IsBusy = false;
                    if (waterAnalysisSummary.IsAllSuccess())
                    {
                        await GotToWaterAnalysisCongratulation();
                    }
                    else
                    {
                        await GoToRecomendationsScreen(waterAnalysisSummary);
                    }
                }
                else
                {
                    // Shown when a scale has no selection (colour mode) or a text field fails a
                    // rule (manual mode).
                    await DialogService.ShowAlertAsync("Has olvidado incluir algún dato importante... Es necesario introducir los 4 datos solicitados", "Ups!", "OK");
                }
            }
            catch (Exception e)
            {
                // Any exception from validation, the service or navigation ends here: it is logged
                // and shown as a generic alert, and is not rethrown.
                IsBusy = false;
                LoggerService.LogError(e);
                await DialogService.ShowAlertAsync("Ha ocurrido un error al realizar el análisis", "Ups!", "OK");
            }
        }

        /// <summary>
        /// Toggles the tapped entry and, when it becomes selected, clears every other entry in the
        /// same list, keeping each scale at most one selection. Example: with 6.8 selected, tapping
        /// 7.2 selects 7.2 and clears 6.8. Tapping 7.2 again leaves no pH entry selected, so colour
        /// validation then fails.
        /// </summary>
        private void WaterQualityParemeterSelected(IList<WaterQualityParameter> values, WaterQualityParameter waterQualityParameter)
        {
            // A null parameter from the binding is ignored.
            if (waterQualityParameter == null) return;
            waterQualityParameter.Selected = !waterQualityParameter.Selected;
            if (waterQualityParameter.Selected)
            {
                foreach (var v in values.Where(t => t.Selected && t != waterQualityParameter))
                {
                    v.Selected = false;
                }
            }
        }

        private async Task GoToProfile()
        {
            // The navigation object sent to the premium profile screen has IsOnlyPoolData set.
            var navigationProfile = new ProfilePremiumNavigation { IsOnlyPoolData = true };
            await NavigationService.NavigateToAsync<PremiumProfileViewModel>(navigationProfile);
        }

        private async Task CloseScreen()
        {
            await NavigationService.NavigateBackAsync();
        }

        private async Task GotToWaterAnalysisCongratulation()
        {
            await NavigationService.NavigateToAsync<WaterAnalysisCongratulationsViewModel>();
        }

        private async Task GoToRecomendationsScreen(WaterAnalysisSummary waterAnalysisSummary)
        {
            // The summary from the service is passed on as navigation data.
            await NavigationService.NavigateToAsync<WaterAnalysisRecomendationsViewModel>(waterAnalysisSummary);
        }

        /// <summary>
        /// Each text field gets a not-empty rule first and then an IsDoubleValue rule. These rules
        /// are checked only when Validate runs in manual mode.
        /// </summary>
        private void AddValidations()
        {
            _ph.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = "El PH no debe ser vacío"
            });
            _chlorine.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = "El Cloro no debe ser vacío"
            });
            _alkalinity.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = "La Alcanilidad no debe ser vacío"
            });
            _stabilizer.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = "El Estabilizador no debe ser vacío"
            });
            _ph.Validations.Add(new IsDoubleValue<string>());
            _chlorine.Validations.Add(new IsDoubleValue<string>());
            _alkalinity.Validations.Add(new IsDoubleValue<string>());
            _stabilizer.Validations.Add(new IsDoubleValue<string>());
        }

        /// <summary>
        /// Checks only the inputs of the current mode; the other mode's inputs are ignored.
        /// </summary>
        private bool Validate()
        {
            if (MeasurementByColors)
            {
                // FirstOrDefault picks the selected entry, which WaterQualityParemeterSelected
                // keeps to at most one per list. Assigning through the properties also raises
                // their change notifications.
                PHColorSelected = PHValues.FirstOrDefault(t => t.Selected);
                ChlorineColorSelected = ChlorineValues.FirstOrDefault(t => t.Selected);
                AlkalinityColorSelected = AlkalinityValues.FirstOrDefault(t => t.Selected);
                StabilizerColorSelected = StabilizerValues.FirstOrDefault(t => t.Selected);
                return PHColorSelected != null && ChlorineColorSelected != null && AlkalinityColorSelected != null && StabilizerColorSelected != null;
            }
            // All four Validate calls run before the results are combined, not in a short-circuit
            // chain, so each field gets its own validation result even when an earlier field
            // fails.
            var isValidPh = _ph.Validate();
            var isValidChlorine = _chlorine.Validate();
            var isValidAlkalinity = _alkalinity.Validate();
            var isValidStabilizer = _stabilizer.Validate();
            return isValidPh && isValidChlorine && isValidAlkalinity && isValidStabilizer;
        }

        #endregion
    }
}
