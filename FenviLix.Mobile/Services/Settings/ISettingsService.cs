/*
 * Read-write settings for the user: id, name, email, logged-in and member flags, welcome and first
 * profile flags, and the device token and registration id.
 */
namespace FenviLix.Mobile.Services.Settings
{
    public interface ISettingsService
    {
        int UserId { get; set; }
        bool IsLoggedIn { get; set; }
        string UserName { get; set; }
        string Email { get; set; }
        bool IsMemberUser { get; set; }
        bool WelcomeFinished { get; set; }
        bool FirstProfileFinished { get; set; }
        string DeviceToken { get; set; }
        string RegistrationId { get; set; }
    }
}
