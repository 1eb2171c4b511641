/*
 * Collects a phone number in a popup and hands it back to the opener through OnResultAction. The
 * number lives in a ValidatableObject that gets a single non-empty rule in the constructor.
 * ContactCommand validates the number, passes its value to the callback, then removes the popup.
 * CloseCommand removes the popup without calling back.
 */
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Validations;
using FenviLix.Mobile.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class TechnicalMobileContactViewModel:ViewModelWithResult<string>
    {
        private ValidatableObject<string> _mobilePhone = new ValidatableObject<string>();
        public ValidatableObject<string> MobilePhone
        {
            get => _mobilePhone;
            set
            {
                if (Equals(_mobilePhone, value))
                    return;
                _mobilePhone = value;
                OnPropertyChanged();
            }
        }

        public ICommand ContactCommand => new AsyncCommand(DoContact);
        public ICommand CloseCommand => new AsyncCommand(ClosePopupAsync);

        public TechnicalMobileContactViewModel(IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            // Adds the rule to the field object created at declaration. A ValidatableObject later
            // assigned through the MobilePhone setter would not carry this rule unless the caller
            // adds it.
            AddValidations();
        }

        private async Task ClosePopupAsync()
        {
            await NavigationService.RemovePopUpFromBackStackAsync();
        }

        private async Task DoContact()
        {
            try
            {
                // If validation fails, nothing else happens here: the callback is not run and the
                // popup stays open.
                if (Validate())
                {
                    // The value is read after validation passes, so with this rule set it is
                    // neither null nor empty.
                    var mobilePhone = _mobilePhone.Value;
                    OnResultAction?.Invoke(mobilePhone);
                    await ClosePopupAsync();
                }
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex);
                // Any exception from the callback or from closing the popup is logged and then
                // reported in a Spanish alert. In that case the popup may still be open.
                await DialogService.ShowAlertAsync("No fue posible contactar al técnico", "Error", "OK");
            }
        }
        
        private void AddValidations()
        {
            _mobilePhone.Validations.Add(new IsNotNullOrEmptyRule<string>() { ValidationMessage = "El número no puede ser vacío" });
        }

        private bool Validate()
        {
            return _mobilePhone.Validate();
        }
    }
}
