/*
 * Carries a device's platform, its handle and a set of tags for push notification registration.
 */
namespace FenviLix.Mobile.Services.PushNotifications
{
    public class PushNotificationsDeviceRegistrationRequest
    {
        public EPlatform Platform { get; set; }
        public string Handle { get; set; }
        public string[] Tags { get; set; }
    }
}
