/*
 * Fills a shop screen with two fixed lists, product categories and discount vouchers, and opens
 * web pages from it through the injected browser service. Both lists are rebuilt from literals
 * each time navigation data arrives, and each is swapped in as a new collection rather than edited
 * in place. The store command opens a fixed store page outside the app, marks the view busy while
 * it does so, and logs any failure. The product command opens whatever URL string the view passes
 * as its parameter in the system-preferred browser, and lets any failure reach the command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Models.TechnicalHelp;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;


namespace FenviLix.Mobile.ViewModels
{
    public class ProductsShopViewModel : ViewModelBase
    {
        /// <summary>
        /// Xamarin.Essentials browser abstraction shared by both commands; it is the only way this
        /// class opens pages.
        /// </summary>
        private readonly IBrowser _browserService;

        private ObservableCollection<TechnicalHelpItemProduct> _storeProducts;
        private ObservableCollection<Voucher> _vouchers;

        private ICommand _requestProductCommand;
        private ICommand _goToProductUrlCommand;

        #region Props

        /// <summary>
        /// Bound list of category tiles. The setter compares references, because
        /// ObservableCollection does not override Equals, so assigning the same instance raises
        /// nothing while any new instance notifies the view, even one with equal items.
        /// </summary>
        public ObservableCollection<TechnicalHelpItemProduct> StoreProducts
        {
            get => _storeProducts;
            set
            {
                if (Equals(_storeProducts, value)) return;
                _storeProducts = value;
                OnPropertyChanged(nameof(StoreProducts));
            }
        }

        public ObservableCollection<Voucher> Vouchers
        {
            get => _vouchers;
            set
            {
                if (Equals(_vouchers, value)) return;
                _vouchers = value;
                OnPropertyChanged(nameof(Vouchers));
            }
        }

        /// <summary>
        /// Private setter: the command is assigned once in the constructor, and the view only reads
        /// it.
        /// </summary>
        public ICommand RequestProductCommand
        {
            get => _requestProductCommand;
            private set
            {
                if (Equals(_requestProductCommand, value))
                    return;
                _requestProductCommand = value;
                OnPropertyChanged(nameof(RequestProductCommand));
            }
        }

        public ICommand GoToProductUrlCommand
        {
            get => _goToProductUrlCommand;
            private set
            {
                if (Equals(_goToProductUrlCommand, value))
                    return;
                _goToProductUrlCommand = value;
                OnPropertyChanged(nameof(GoToProductUrlCommand));
            }
        }

        #endregion Props


        public ProductsShopViewModel(IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService, IBrowser browserService) : base(dialogService,
            navigationService,
            loggerService)
        {
            _browserService = browserService;
            RequestProductCommand = new AsyncCommand(SendProductRequest);
            // The view supplies the URL as the command parameter, and it is handed unchanged to
            // GoToProductUrl, so a null or relative parameter reaches the browser service as it
            // is.
            GoToProductUrlCommand = new AsyncCommand<string>(async (url) => { await GoToProductUrl(url); });
            // Empty collections give bindings a non-null source before OnNavigationData fills
            // them.
            StoreProducts = new ObservableCollection<TechnicalHelpItemProduct>();
            Vouchers = new ObservableCollection<Voucher>();
        }


        public override void OnNavigationData(object navigationData)
        {
            // The navigation data itself is ignored. Each call rebuilds both lists from scratch,
            // so visiting the screen twice still shows seven categories and two vouchers, not
            // duplicates.
            LoadProducts();
            LoadVouchers();
            base.OnNavigationData(navigationData);
        }

        #region Methods

        private void LoadProducts()
        {
            var products = new List<TechnicalHelpItemProduct>()
            {
                new TechnicalHelpItemProduct()
                {
                    // Each entry pairs display text with an image resource name and a relative
                    // store path that starts and ends with a slash.
                    Title = "Packs básicos",
                    Description = "Los imprescindibles para tu piscina",
                    ImageSource = "ic_tienda_7",
                    StoreRelativeUrl = "/productos-basicos-para-tu-piscina/"
                },
                new TechnicalHelpItemProduct()
                {
                    Title = "Limpiafondos",
                    Description = "Sólo las mejores máquinas",
                    ImageSource = "ic_tienda_4",
                    StoreRelativeUrl = "/robots-limpiafondos-para-piscina/"
                },
                new TechnicalHelpItemProduct()
                {
                    Title = "Químicos mantenimiento",
                    Description = "Cloro, PH, invernador,...",
                    ImageSource = "ic_tienda_2",
                    StoreRelativeUrl = "/productos-quimicos-mantenimiento-de-piscina/"
                },
                new TechnicalHelpItemProduct()
                {
                    Title = "Climatización",
                    Description = "Bombas de calor, cubiertas,...",
                    ImageSource = "ic_tienda_1",
                    StoreRelativeUrl = "/accesorios-de-climatizacion-piscinas/"
                },
                new TechnicalHelpItemProduct()
                {
                    Title = "Depuración",
                    Description = "Depuradoras, cloradores salinos,...",
                    ImageSource = "ic_tienda_3",
                    StoreRelativeUrl = "/depuracion-y-cloracion-de-piscinas/"
                },
                new TechnicalHelpItemProduct()
                {
                    Title = "Accesorios",
                    Description = "De limpieza, mantenimiento,...",
                    ImageSource = "ic_tienda_5",
                    StoreRelativeUrl = "/accesorios-para-piscina/"
                },
                new TechnicalHelpItemProduct()
                {
                    Title = "Jardín",
                    Description = "Muebles, ocio, barbacoas,...",
                    ImageSource = "ic_tienda_6",
                    StoreRelativeUrl = "/accesorios-para-el-jardin/"
                }
            };


            // Replacing the whole collection raises one PropertyChanged instead of seven
            // CollectionChanged events.
            StoreProducts = new ObservableCollection<TechnicalHelpItemProduct>(products);
        }

        private void LoadVouchers()
        {
            var vouchers = new List<Voucher>()
            {
                new Voucher()
                {
                    // Discount is held as display text like "10%", not as a number to compute
                    // with.
                    Discount = "10%", Description = "para tu primera compra", Code = "BONOPREMIUM10"
                },
                new Voucher()
                {
                    Discount = "5%", Description = "para el resto de tus compras", Code = "BONOPREMIUM5"
                }
            };

            Vouchers = new ObservableCollection<Voucher>(vouchers);
        }

        private async Task SendProductRequest()
        {
            // Busy is raised before the await so the view can show activity while the browser
            // opens; the finally block lowers it again on success or failure.
            IsBusy = true;
            try
            {
                await _browserService.OpenAsync("https://www.poolshop.example/tienda-de-productos-para-piscinas/", BrowserLaunchMode.External);
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user gets no message.
                LoggerService.LogError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task GoToProductUrl(string url)
        {
            // No try/catch here: an exception from opening the page goes back to the AsyncCommand
            // that invoked this method.
            await _browserService.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
        }

        #endregion Methods
    }
}
