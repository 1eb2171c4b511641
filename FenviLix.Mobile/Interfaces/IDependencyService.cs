/*
 * Resolves a service instance by its type; T must be a reference type.
 */
namespace FenviLix.Mobile.Interfaces
{
    public interface IDependencyService
    {
        T Get<T>() where T : class;
    }
}
