/*
 * Loads and shows a list of procedures for one of three list types, chosen by the
 * AmbListNavigation passed to InitializeAsync. SetAmbListData stores that type, sets the title and
 * fills Ambs, either from the database operations (seasonal procedures, or basic ones of one
 * category) or from fixed in-memory category entries. A tap goes through AmbSelectedAsync, which
 * reads the stored type. In the grouped view it navigates to a new instance of this same view
 * model for the tapped category; otherwise it opens the detail screen at the first step. The
 * category screen is therefore a second AmbListViewModel, chained to the grouped one by
 * navigation.
 */
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Enums;
using FenviLix.Mobile.Models.NavigationHelpers;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    /// <summary>
    /// Shows seasonal procedures, basic ones of one category, or the category list itself, chosen
    /// by the AmbListNavigation it receives.
    /// </summary>
    public class AmbListViewModel : ViewModelBase
    {
        #region Services
        /// <summary>
        /// Used only by the seasonal and per-category cases; the grouped list is built in memory
        /// and needs no database call.
        /// </summary>
        private readonly IDataBaseOperations _databaseService;
        #endregion

        #region Attributes
        private ObservableCollection<Amb> _ambs;
        private string _ambListTitle;
        /// <summary>
        /// Written once per load in SetAmbListData and read by AmbSelectedAsync, so a tap handled
        /// before loading finishes sees whatever value was there before.
        /// </summary>
        private TypeAmbList _currentTypeAmbList;

        public ObservableCollection<Amb> Ambs
        {
            get { return _ambs; }
            set 
            {
                if (Equals(_ambs, value))
                    return;

                _ambs = value;
                OnPropertyChanged(nameof(Ambs));
            }
        }

        public string AmbListTitle
        {
            get => _ambListTitle;
            set
            {
                if (string.Equals(_ambListTitle, value, StringComparison.Ordinal))
                    return;

                _ambListTitle = value;
                OnPropertyChanged(nameof(AmbListTitle));
            }
        }

        private TypeAmbList CurrentTypeAmbList
        {
            get { return _currentTypeAmbList; }
            set 
            {
                if (_currentTypeAmbList == value)
                    return;

                _currentTypeAmbList = value;
                OnPropertyChanged(nameof(CurrentTypeAmbList));
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// A new Command is built on every read of this property, as in AmbHomeViewModel.
        /// </summary>
        public ICommand AmbSelectedCommand => new Command<Amb>(async (amb) => await AmbSelectedAsync(amb));
        #endregion

        #region Constructor
        public AmbListViewModel(
            IDataBaseOperations databaseService,
            IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            _databaseService = databaseService;
        }
        #endregion

        /// <summary>
        /// Failures here are not rethrown, unlike in the detail screen, so the page still opens,
        /// with an empty list, after an error.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                // A wrong navigationData type throws here; the error is logged and shown as an
                // alert and the list stays empty.
                AmbListNavigation ambListNavigation = (AmbListNavigation)navigationData;
                await SetAmbListData(ambListNavigation);
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
                // Handler error
                await DialogService.ShowAlertAsync(e.Message, "Error", "OK");
            }
            
            // Reached after both success and failure, because the catch above does not rethrow.
            await base.InitializeAsync(navigationData);
        }

        #region Methods
        private async Task SetAmbListData(AmbListNavigation ambListNavigation)
        {
            List<Amb> ambs = new List<Amb>();
            // Set before loading because AmbSelectedAsync decides what a tap does from this value.
            CurrentTypeAmbList = ambListNavigation.TypeAmbList;

            // An unhandled list type leaves ambs empty, so the screen shows an empty list with no
            // title.
            switch (CurrentTypeAmbList)
            {
                case TypeAmbList.Fundamentals:
                    AmbListTitle = "Acciones para la Temporada de Verano";
                    ambs = await _databaseService.GetFundamentalsAmbsAsync();
                    break;

                case TypeAmbList.Elementals:
                    // A category with no matching case gets an empty title.
                    AmbListTitle = GetTitleByTypeAmbCategory(ambListNavigation.TypeAmbElementalGroupName);
                    // The same category value drives both the title and the query, so the heading
                    // always matches the procedures loaded.
                    ambs = await _databaseService.GetElementalsAmbsByTypeAsync(ambListNavigation.TypeAmbElementalGroupName);
                    break;

                case TypeAmbList.ElementalsGrouped:
                    AmbListTitle = "Acciones Básicas Generales";
                    ambs = GetElementalsAmbsGroups();
                    break;
            }

            // Replaced as a whole collection so the bound list refreshes once.
            Ambs = new ObservableCollection<Amb>(ambs);
        }

        /// <summary>
        /// The three titles are the same strings used for the entries in GetElementalsAmbsGroups,
        /// so a category keeps its name on both screens.
        /// </summary>
        private string GetTitleByTypeAmbCategory(TypeAmbElementalGroupName typeAmbElementalGroupName)
        {
            string title = string.Empty;

            switch (typeAmbElementalGroupName)
            {
                case TypeAmbElementalGroupName.OtherOperations:
                    title = "Otras operaciones";
                    break;

                case TypeAmbElementalGroupName.DistributionPanel:
                    title = "Cuadro eléctrico";
                    break;

                case TypeAmbElementalGroupName.HandlingKeys:
                    title = "Manejo de llaves";
                    break;
            }

            return title;
        }

        /// <summary>
        /// The grouped view lists fixed category entries with no steps; they only carry the
        /// category name used for the next navigation.
        /// </summary>
        private List<Amb> GetElementalsAmbsGroups()
        {
            // Each category is stored as its enum name string, which AmbSelectedAsync turns back
            // into the enum with Enum.Parse. For example, DistributionPanel becomes
            // "DistributionPanel" here and parses back to DistributionPanel after the tap.
            return new List<Amb>
            {
                new Amb 
                { 
                    IsGroup = false,
                    Steps = new List<Step>(),
                    Title = "Cuadro eléctrico",
                    TypeAmbElementalGroupName = TypeAmbElementalGroupName.DistributionPanel.ToString()
                },
                new Amb
                {
                    IsGroup = false,
                    Steps = new List<Step>(),
                    Title = "Manejo de llaves",
                    TypeAmbElementalGroupName = TypeAmbElementalGroupName.HandlingKeys.ToString()
                },
                new Amb
                {
                    IsGroup = false,
                    Steps = new List<Step>(),
                    Title = "Otras operaciones",
                    TypeAmbElementalGroupName = TypeAmbElementalGroupName.OtherOperations.ToString()
                }
            };
        }

        private async Task AmbSelectedAsync(Amb amb)
        {
            // In the grouped view a tap opens the procedures of that category in a new list rather
            // than a detail screen.
            if(CurrentTypeAmbList == TypeAmbList.ElementalsGrouped)
            {
                // Enum.Parse is case-sensitive here and throws if the stored name is null or is
                // not a member of the enum. That exception comes out of the command, because this
                // method does not catch it.
                AmbListNavigation ambListNavigation = new AmbListNavigation
                {
                    TypeAmbList = TypeAmbList.Elementals,
                    TypeAmbElementalGroupName = (TypeAmbElementalGroupName)Enum.Parse(typeof(TypeAmbElementalGroupName), amb.TypeAmbElementalGroupName)
                };

                // Pushes a second list screen of this type, so going back returns the user to the
                // grouped category list.
                await NavigationService.NavigateToAsync<AmbListViewModel>(ambListNavigation);
            }
            else
                await GoToAmbDetailsAsync(amb);
        }

        private async Task GoToAmbDetailsAsync(Amb amb)
        {
            // Always starts at step 0, so the detail screen opens on the first step with
            // HasPreviousStep false. It has a next step only when the procedure has at least two
            // steps.
            AmbNavigation ambNavigation = new AmbNavigation
            {
                Amb = amb,
                IndexStep = 0
            };
            await NavigationService.NavigateToAsync<AmbDetailViewModel>(ambNavigation);
        }
        #endregion
    }
}
