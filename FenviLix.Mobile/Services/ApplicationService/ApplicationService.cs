/*
 * Returns the running Xamarin.Forms Application, so callers reach it through an interface instead
 * of the static property.
 */
using Xamarin.Forms;

namespace FenviLix.Mobile.Services.ApplicationService
{
    public class ApplicationService : IApplicationService
    {
        public Application GetCurrentApplication()
        {
            return Application.Current;
        }
    }
}
