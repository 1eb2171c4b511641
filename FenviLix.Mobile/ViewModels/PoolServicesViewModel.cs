/*
 * Presents a fixed list of six pool services and handles two user actions. Each navigation to the
 * page rebuilds the list in LoadServices. The view shows each item's title and image name, and
 * sends a URL string back through GoToServiceUrlCommand to open it in a browser. The quote command
 * runs a fixed sequence under IsBusy: the external browser, the budget request service, the email
 * service and back navigation. The first failure ends the sequence and shows a generic error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Models.TechnicalHelp;
using FenviLix.Mobile.Services.BudgetRequest;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.EmailSender;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    /// <summary>
    /// Fixed catalogue of pool services; each item opens a page on the company site, and a quote
    /// request opens the site and then records and emails the request.
    /// </summary>
    public class PoolServicesViewModel : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// Posts the quote request. It is called only after the browser has opened.
        /// </summary>
        private readonly IBudgetRequestService _budgetRequestService;
        /// <summary>
        /// Sends the quote request email after the post has succeeded.
        /// </summary>
        private readonly IEmailService _emailService;
        private readonly IBrowser _browserService;

        private ObservableCollection<TechnicalHelpItemProduct> _productItems;

        private ICommand _budgetRequestCommand;
        private ICommand _goToServiceUrlCommand;

        #endregion

        #region Properties

        public ObservableCollection<TechnicalHelpItemProduct> ProductItems
        {
            get => _productItems;
            set
            {
                if (Equals(_productItems, value))
                {
                    return;
                }
                
                _productItems = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        public ICommand BudgetRequestCommand
        {
            get => _budgetRequestCommand;
            // The setters are private, so only the constructor assigns these commands, and
            // bindings keep the same instances.
            private set
            {
                if (Equals(_budgetRequestCommand, value))
                {
                    return;
                }

                _budgetRequestCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand GoToServiceUrlCommand
        {
            get => _goToServiceUrlCommand;
            private set
            {
                if (Equals(_goToServiceUrlCommand, value))
                {
                    return;
                }

                _goToServiceUrlCommand = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Contructor

        public PoolServicesViewModel(IBudgetRequestService budgetRequestService, IEmailService emailService,
            IDialogService dialogService, INavigationService navigationService,
            ILoggerService loggerService, IBrowser browserService) : base(dialogService, navigationService,
            loggerService)
        {
            _budgetRequestService = budgetRequestService;
            _emailService = emailService;
            _browserService = browserService;
            
            BudgetRequestCommand = 
                new AsyncCommand(BudgetRequest);
            GoToServiceUrlCommand =
                new AsyncCommand<string>(async (url) => { await GoToServiceUrl(url); });
            
            // Starts with an empty collection so the list binding is not null before navigation
            // data arrives.
            ProductItems = new ObservableCollection<TechnicalHelpItemProduct>();
        }

        #endregion

        #region OnNavigationData

        /// <summary>
        /// The catalogue is rebuilt on every navigation, replacing the whole collection.
        /// </summary>
        public override void OnNavigationData(object navigationData)
        {
            // The list is filled before the base handler runs, so ProductItems is set by the time
            // the base handling of the navigation data starts.
            LoadServices();

            base.OnNavigationData(navigationData);
        }

        #endregion

        #region Methods

        private void LoadServices()
        {
            // StoreRelativeUrl holds only a path; the shown code never joins it to a host.
            var list = new List<TechnicalHelpItemProduct>
            {
                new TechnicalHelpItemProduct
                {
                    Title = "Cubiertas",
                    ImageSource = "ic_servicio_1",
                    StoreRelativeUrl = "/cubiertas-para-piscinas/"
                },
                new TechnicalHelpItemProduct
                {
                    Title = "Reformas",
                    ImageSource = "ic_servicio_2",
                    StoreRelativeUrl = "/reformas-de-piscinas/"
                },
                new TechnicalHelpItemProduct
                {
                    Title = "Mantenimiento",
                    ImageSource = "ic_servicio_3",
                    StoreRelativeUrl = "/mantenimiento-de-piscinas-en-Madrid/"
                },
                new TechnicalHelpItemProduct
                {
                    Title = "Nueva Piscina",
                    ImageSource = "ic_servicio_4",
                    StoreRelativeUrl = "/piscinas-prefabricadas-liner/"
                },
                new TechnicalHelpItemProduct
                {
                    Title = "SPA & Wellness",
                    ImageSource = "ic_servicio_5",
                    StoreRelativeUrl = "/instalacion-spas-y-wellness/"
                },
                new TechnicalHelpItemProduct
                {
                    Title = "Jardinería",
                    ImageSource = "ic_servicio_6",
                    StoreRelativeUrl = "/diseno-y-mantenimiento-de-jardines-en-Madrid/"
                },
            };

            // A new collection instance each time, so the setter raises a change. The items keep
            // the order written above.
            ProductItems = new ObservableCollection<TechnicalHelpItemProduct>(list);
        }

        /// <summary>
        /// Steps run in order: open the site, post the request, send the email, go back; the first
        /// failure stops the rest, is logged and shown to the user.
        /// </summary>
        private async Task BudgetRequest()
        {
            IsBusy = true;

            try
            {
                // External mode hands the link to an outside app. The remaining steps continue
                // once OpenAsync returns.
                await _browserService.OpenAsync("https://www.poolcare.example/servicios-de-reforma-instalacion-y-mantenimiento-de-piscinas/",
                    BrowserLaunchMode.External);
                await _budgetRequestService.PostBudgetRequestAsync();
                await _emailService.SendBudgetRequest();
                // Reached only when the post and the email both succeed; after any failure the
                // page stays open.
                await NavigationService.NavigateBackAsync();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
                // The title resource is passed as the message text here.
                await ShowGenericErrorMessage(Resources.GeneralDialogErrorTitle);
            }
            finally
            {
                // Runs on success and failure alike, so the busy state never stays set.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Opens whatever string the view passes, in the system preferred browser rather than an
        /// external app.
        /// </summary>
        private async Task GoToServiceUrl(string url)
        {
            // No try/catch here, so an invalid or null URL surfaces as an exception in the calling
            // command.
            await _browserService.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
        }
        
        #endregion
    }
}
