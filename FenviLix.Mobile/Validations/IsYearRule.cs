/*
 * Accepts a value whose text parses to a whole number above 1500 and no later than the current
 * year.
 */
using System;

namespace FenviLix.Mobile.Validations
{
    public class IsYearRule<T> : IValidationRule<T>
    {
        public IsYearRule()
        {
            ValidationMessage = "Debe poseer 4 digitos";
        }

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
                return false;
            // Text that does not parse leaves number at 0, which the range then rejects.
            _ = int.TryParse(value.ToString(), out int number);
            return number > 1500 && number <= DateTime.Now.Year;
        }
    }
}
