/*
 * A rule that checks a value of type T and holds a validation message.
 */
namespace FenviLix.Mobile.Validations
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }
        bool Check(T value);
    }
}
