/*
 * Asynchronous checks for an authenticated and valid user, for an active user by name and email,
 * and for a valid app version, plus cleanup of the local profile.
 */
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Authentication
{
    public interface IAuthenticationService
    {
        Task<bool> IsAuthenticatedAndValidUser();
        Task<bool> IsActiveUser(string name, string email);
        Task<bool> IsValidMobileVersion();
        Task CleanLocalProfile();
    }
}
