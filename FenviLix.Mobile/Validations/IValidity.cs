/*
 * Exposes a settable IsValid flag for objects that are validated.
 */
namespace FenviLix.Mobile.Validations
{
    public interface IValidity
    {        
        bool IsValid { get; set; }
    }
}
