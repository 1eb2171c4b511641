/*
 * Looks up a resource by key and returns it as object, so callers must cast it.
 */
namespace FenviLix.Mobile.Services.Resources
{
    public interface IResourceService
    {
        object GetResource(string resourceKey);
    }
}
