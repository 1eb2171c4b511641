/*
 * Backs a home screen with two entries, each of which opens the Amb list screen with a different
 * list type. Both titles are fixed constants shown through bindable properties. Each command
 * passes its constant to GoToAmbListAsync, which maps the title back to a TypeAmbList value.
 */
using FenviLix.Mobile.Models.Enums;
using FenviLix.Mobile.Models.NavigationHelpers;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class AmbHomeViewModel : ViewModelBase
    {
        #region Attributes
        private readonly string AMB_FUNDAMENTALS_TITLE = "Acciones para la Temporada de Verano";
        private readonly string AMB_ELEMENTALS_TITLE = "Acciones Básicas Generales";
        private string _fundamentalAmbTitle;
        private string _basicAmbTitle;

        public string FundamentalAmbTitle
        {
            get { return _fundamentalAmbTitle; }
            set 
            {
                if (string.Equals(_fundamentalAmbTitle, value, StringComparison.Ordinal))
                    return;

                _fundamentalAmbTitle = value;
                OnPropertyChanged(nameof(FundamentalAmbTitle));
            }
        }

        public string BasicAmbTitle
        {
            get { return _basicAmbTitle; }
            set 
            {
                if (string.Equals(_basicAmbTitle, value, StringComparison.Ordinal))
                    return;

                _basicAmbTitle = value;
                OnPropertyChanged(nameof(BasicAmbTitle));
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// The expression-bodied getter builds a new Command on every read rather than caching one.
        /// </summary>
        public ICommand AmbFundmentalCommand => new Command(async () => await GoToAmbListAsync(AMB_FUNDAMENTALS_TITLE));

        public ICommand AmbBasicCommand => new Command(async () => await GoToAmbListAsync(AMB_ELEMENTALS_TITLE));
        #endregion

        #region Constructor
        public AmbHomeViewModel(
            IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            // The displayed titles and the strings that decide the list type come from the same
            // constants, so changing a constant changes both.
            FundamentalAmbTitle = AMB_FUNDAMENTALS_TITLE;
            BasicAmbTitle = AMB_ELEMENTALS_TITLE;
        }
        #endregion

        #region Methods
        private async Task GoToAmbListAsync(string title)
        {
            AmbListNavigation ambListNavigation = new AmbListNavigation();

            // The title is compared ordinally with the fundamentals constant. Any other string,
            // including the basic title, yields ElementalsGrouped, so the two constants must stay
            // distinct.
            if (title == AMB_FUNDAMENTALS_TITLE)
                ambListNavigation.TypeAmbList = TypeAmbList.Fundamentals;
            else
                ambListNavigation.TypeAmbList = TypeAmbList.ElementalsGrouped;

            await NavigationService.NavigateToAsync<AmbListViewModel>(ambListNavigation);
        }
        #endregion
    }
}
