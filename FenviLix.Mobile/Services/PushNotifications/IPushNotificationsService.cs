/*
 * Ensures the device is registered, and registers it, re-tags it by province name or unregisters
 * it for remote notifications; those last three calls return a bool. EPlatform lists four push
 * platforms.
 */
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.PushNotifications
{
    public interface IPushNotificationsService
    {
        Task EnsureRegistration();
        Task<bool> RegisterForRemoteNotifictionAsync();
        Task<bool> UpdateRegisterForRemoteNotifictionWithTagAsync(string provinceName);
        Task<bool> UnregisterAsync();
    }

    public enum EPlatform
    {
        WindowsPhone,
        Windows,
        AppleiOSPushService,
        AndroidFirebaseCloudMessaging
    }
}
