using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace FenviLix.Mobile.Validations
{
    /// <summary>
    /// Class for validating all inputs
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ValidatableObject<T> : BindableObject, IValidity
    {
        /// <summary>
        /// A value is valid only if every rule in this list passes; an empty list always validates.
        /// </summary>
        private readonly List<IValidationRule<T>> _validations;
        private readonly ObservableCollection<string> _errors;
        private T _value;
        private bool _isValid;

        public List<IValidationRule<T>> Validations => _validations;

        public ObservableCollection<string> Errors => _errors;

        public T Value
        {
            get { return _value; }
            set
            {
                // Setting Value does not re-run validation; Validate must be called explicitly.
                if (Equals(_value, value))
                    return;

                _value = value;

                //Raise Event
                OnPropertyChanged();
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                if (_isValid == value)
                    return;

                _isValid = value;
                // Errors are cleared only when the value turns valid; Validate fills them first.
                if (value)
                    _errors.Clear();

                //Raise event
                OnPropertyChanged();
            }
        }

        public ValidatableObject()
        {
            // Starts valid, so no error shows before the first Validate call.
            _isValid = true;
            _errors = new ObservableCollection<string>();
            _validations = new List<IValidationRule<T>>();
        }

        public bool Validate()
        {
            Errors.Clear();

            // Lazy query; each rule is checked once while the loop below runs.
            var errors = Validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage);

            foreach (string item in errors)
            {
                Errors.Add(item);
            }

            // Set after Errors is filled; the messages stay while the value is invalid.
            IsValid = !Errors.Any();
            // The collection stays the same, so its bindings are told to read it again.
            OnPropertyChanged(nameof(Errors));

            return IsValid;
        }
    }
}
