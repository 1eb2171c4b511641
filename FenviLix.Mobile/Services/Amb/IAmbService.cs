/*
 * Returns the AmbNavigation for the Amb record with the given integer id.
 */
using FenviLix.Mobile.Models.NavigationHelpers;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Amb
{
    public interface IAmbService
    {
        Task<AmbNavigation> GetAmbNavigationById(int ambId);
    }
}
