/*
 * Collects depth, width and height as text in a popup, checks each one, multiplies them into a
 * capacity and hands the formatted result back through OnResultAction before removing the popup.
 * The validation rules are attached in the constructor, so they are in place before
 * CalculateCommand can run. If validation fails, nothing is calculated and the popup stays open.
 * Any exception from conversion or closing is logged and reported to the user with an alert.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Validations;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace FenviLix.Mobile.ViewModels
{
    public class CalculatePoolCapacityViewModel : ViewModelWithResult<string>
    {
        private ValidatableObject<string> _depthCapacity = new ValidatableObject<string>();
        public ValidatableObject<string> DepthCapacity
        {
            get => _depthCapacity;
            set
            {
                if (Equals(_depthCapacity, value))
                {
                    return;
                }

                _depthCapacity = value;
                OnPropertyChanged();
            }
        }
        
        private ValidatableObject<string> _widthCapacity = new ValidatableObject<string>();
        public ValidatableObject<string> WidthCapacity
        {
            get => _widthCapacity;
            set
            {
                if (Equals(_widthCapacity, value))
                {
                    return;
                }

                _widthCapacity = value;
                OnPropertyChanged();
            }
        }
        
        private ValidatableObject<string> _heightCapacity = new ValidatableObject<string>();
        public ValidatableObject<string> HeightCapacity
        {
            get => _heightCapacity;
            set
            {
                if (Equals(_heightCapacity, value))
                {
                    return;
                }

                _heightCapacity = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// The getter builds a new AsyncCommand each time it is read, so each binding gets its own
        /// command instance.
        /// </summary>
        public ICommand CalculateCommand => new AsyncCommand(CalculatePoolCapacity);
        public ICommand CloseCommand => new AsyncCommand(ClosePopupAsync);

        public CalculatePoolCapacityViewModel(IDialogService dialogService, INavigationService navigationService, 
            ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            AddValidations();
        }

        private async Task CalculatePoolCapacity()
        {
            try
            {
                // Nothing happens when any field fails, and each failing field keeps its own
                // validation state for the view to show.
                if (Validate())
                {
                    double depth = Utils.ConverterUtil.GetStringToDouble(DepthCapacity.Value);
                    double width = Utils.ConverterUtil.GetStringToDouble(WidthCapacity.Value);
                    double height = Utils.ConverterUtil.GetStringToDouble(HeightCapacity.Value);
                    // The result is the plain product of the three values, for example depth 2,
                    // width 5 and height 1.5 give 15, with no unit conversion.
                    double poolCapacity = depth * width * height;

                    // If no caller has set OnResultAction, the result is dropped, but the popup
                    // still closes below.
                    OnResultAction?.Invoke(Utils.ConverterUtil.GetDoubleStringOneDecimals(poolCapacity));
                    await ClosePopupAsync();
                }
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
                // The user sees only a generic alert, and the exception details go to the logger.
                await DialogService.ShowAlertAsync("No fue posible realizar el cálculo", "Error", "OK");
            }
        }

        private async Task ClosePopupAsync()
        {
            await NavigationService.RemovePopUpFromBackStackAsync();
        }
        
        private void AddValidations()
        {
            // For each field, the not-empty rule is added before the numeric rule, so both rules
            // are attached in that order.
            DepthCapacity.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El campo no puede ser vacío" });
            WidthCapacity.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El campo no puede ser vacío" });
            HeightCapacity.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El campo no puede ser vacío" });
            
            DepthCapacity.Validations.Add(new IsDoubleValue<string>());
            WidthCapacity.Validations.Add(new IsDoubleValue<string>());
            HeightCapacity.Validations.Add(new IsDoubleValue<string>());
        }
        
        private bool Validate()
        {
            // Each field is validated into its own local first, so every field updates its error
            // state even when an earlier one has already failed.
            bool isDepthCapacityCorrect = DepthCapacity.Validate();
            bool isWidthCapacityCorrect = WidthCapacity.Validate();
            bool isHeightCapacityCorrect = HeightCapacity.Validate();
            
            // The result is true only when all three fields passed.
            return isDepthCapacityCorrect & isWidthCapacityCorrect & isHeightCapacityCorrect;
        }

    }
}
