namespace FenviLix.Mobile.Validations
{
    /// <summary>
    /// A rule for validating if an element is a double
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class IsDoubleValue<T> : IValidationRule<T>
    {
        public IsDoubleValue()
        {
            ValidationMessage = "Debe ser un número";
        }

        public string ValidationMessage { get; set; }

        /// <summary>
        /// Null fails. Otherwise the value's ToString is parsed with the current culture, so the
        /// accepted decimal separator follows the device locale.
        /// </summary>
        public bool Check(T value)
        {
            if (value == null)
                return false;

            return double.TryParse(value.ToString(), out double number);
        }
    }
}
