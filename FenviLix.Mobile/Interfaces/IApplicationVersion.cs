/*
 * Platform hook that returns the app version and build as strings.
 */
namespace FenviLix.Mobile.Interfaces
{
    public interface IApplicationVersion
    {
        string GetVersion();
        string GetBuild();
    }
}
