/*
 * Checks an email address only by its shape; null always fails.
 */
using System.Text.RegularExpressions;

namespace FenviLix.Mobile.Validations
{
    public class EmailRule : IValidationRule<string>
    {
        public EmailRule()
        {
            ValidationMessage = "El email no es válido";
        }

        public string ValidationMessage { get; set; }

        public bool Check(string value)
        {
            if (value == null)
                return false;

            return Regex.IsMatch(value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
