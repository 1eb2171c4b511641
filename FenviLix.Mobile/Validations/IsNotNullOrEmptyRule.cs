namespace FenviLix.Mobile.Validations
{
    /// <summary>
    /// A rule for validating if an element is not empty or null
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public IsNotNullOrEmptyRule()
        {
            ValidationMessage = "El campo no debería ser vacío";
        }

        public string ValidationMessage { get; set; }

        /// <summary>
        /// Null fails, and so does any value whose text is empty or only whitespace.
        /// </summary>
        public bool Check(T value)
        {
            if (value == null)
                return false;

            return !string.IsNullOrWhiteSpace(value.ToString());
        }
    }
}
