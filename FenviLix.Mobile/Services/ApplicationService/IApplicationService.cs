/*
 * Gives access to the current Xamarin.Forms Application object through an interface.
 */
namespace FenviLix.Mobile.Services.ApplicationService
{
    public interface IApplicationService
    {
        Xamarin.Forms.Application GetCurrentApplication();
    }
}
