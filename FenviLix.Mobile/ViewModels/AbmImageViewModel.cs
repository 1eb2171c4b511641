/*
 * Backs a screen that shows one image and can be closed. Navigation passes the image address as a
 * string to InitializeAsync, which trims it and publishes it through ImageUrl with change
 * notification, with IsBusy raised only while that runs. CloseCommand sends the user back through
 * the shared navigation service.
 */
using System.Threading.Tasks;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.ViewModels.Base;
using System.Windows.Input;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class AbmImageViewModel : ViewModelBase
    {
        #region Properties
        private string _imageUrl;
        #endregion

        #region Ctor
        public AbmImageViewModel(IDialogService dialogService, INavigationService navigationService, ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {

        }
        #endregion

        #region Commands
        public ICommand CloseCommand
        {
            get
            {
                // Each read of the property builds a new Command, whose action awaits CloseScreen.
                return new Command(async () =>
                {
                    await CloseScreen();
                });
            }
        }

        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                // An ordinal match with the current value returns early, so assigning the same
                // string raises no change notification.
                if (string.Equals(_imageUrl, value, System.StringComparison.Ordinal))
                    return;

                _imageUrl = value;
                OnPropertyChanged(nameof(ImageUrl));
            }
        }

        public bool IsNotBusy => !IsBusy;
        #endregion

        #region Methods

        public override async Task InitializeAsync(object navigationData)
        {
            // The navigation data must be a string, and a null one makes the Replace call below
            // throw.
            var url = (string)navigationData;

            IsBusy = true;

            // Replace strips every ".png" occurrence, not only a trailing one, so "photo.png"
            // becomes "photo".
            ImageUrl = url.Replace(".png", "");

            await base.InitializeAsync(navigationData);

            IsBusy = false;
        }

        private async Task CloseScreen()
        {
            await NavigationService.NavigateBackAsync();
        }
        #endregion
    }
}
