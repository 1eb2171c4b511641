/*
 * Registers this device for push notifications with the server's push endpoints, using the device
 * token and login state kept in settings. Each public method checks the token or stored id, then
 * hands off to private helpers. For registration, the helpers first fetch a registration id for
 * the token and store it in settings, then post the device details, either plain or tagged with a
 * province. The stored RegistrationId is the shared state: EnsureRegistration acts only while it
 * is empty, UnregisterAsync needs it set, and a failed registration step clears it. Failures are
 * logged and usually returned as false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenviLix.Mobile.Helpers;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Request;
using FenviLix.Mobile.Services.Settings;
using Xamarin.Forms;
using Xamarin.Essentials.Interfaces;

namespace FenviLix.Mobile.Services.PushNotifications
{
    public class PushNotificationsService : IPushNotificationsService
    {
        private readonly IRequestService _requestProvider;
        private readonly ILoggerService _loggerService;
        private readonly ISettingsService _settingService;
        private readonly IPremiumService _premiumService;
        /// <summary>
        /// Used only to add the platform to log entries; the registration request takes its
        /// platform from Device.RuntimePlatform instead.
        /// </summary>
        private readonly IDeviceInfo _deviceService;
        /// <summary>
        /// These paths are relative, and RequestService resolves them against its base address. The
        /// helpers below append the token, id or province as extra path segments.
        /// </summary>
        private const string PushControllerUrl = "/api/PushNotifications";
        private const string GetRegistrationIdUrl = PushControllerUrl + "/GetRegistrationId";
        private const string CreateOrUpdateRegistrationIdUrl = PushControllerUrl + "/CreateOrUpdateRegistrationId";
        private const string UpdateRegistrationUrl = PushControllerUrl + "/UpdateRegistrationWithTag";
        private const string UnregisterUrl = PushControllerUrl + "/Unregister";

        public PushNotificationsService(IRequestService requestProvider, ILoggerService loggerService, ISettingsService settingService, IPremiumService premiumService, IDeviceInfo deviceService)
        {
            _requestProvider = requestProvider;
            _loggerService = loggerService;
            _settingService = settingService;
            _premiumService = premiumService;
            _deviceService = deviceService;
        }

        /// <summary>
        /// Runs only when no RegistrationId is stored. Errors are logged and swallowed so that
        /// startup carries on.
        /// </summary>
        public async Task EnsureRegistration()
        {
            try
            {
                if (string.IsNullOrEmpty(_settingService.RegistrationId))
                {
                    await RegisterForRemoteNotifictionAsync();
                    // The result of the plain registration is ignored, so the tagged update runs
                    // even after a false return. It then repeats its own token and login checks.
                    if (_settingService.IsMemberUser)
                    {
                        // A null profile would throw on the Country read below, and the catch
                        // would log it.
                        var premiumProfile = await _premiumService.GetLocalPremiumProfile();
                        // A province tag is added only when the country field matches this exact
                        // literal, so a profile with any other spelling gets no tag.
                        if (premiumProfile.Country == Constants.DefaultCountryName)
                        {
                            // The tagged update fetches the registration id again after the plain
                            // registration, and both calls overwrite the stored RegistrationId.
                            await UpdateRegisterForRemoteNotifictionWithTagAsync(premiumProfile.ProvinceInstallation);
                        }
                       
                    }
                }
            }
            catch (Exception ex)
            {
                // By this point the inner calls may already have set or cleared RegistrationId, so
                // a later EnsureRegistration still runs if the id was left empty.
                _loggerService.LogError(ex);
            }
        }
       
        public async Task<bool> RegisterForRemoteNotifictionAsync()
        {

            // A missing token is logged with the user and platform and reported as false, not
            // thrown.
            if (string.IsNullOrWhiteSpace(_settingService.DeviceToken))
            {
                _loggerService.LogError(new Exception($"[PushNotification] Empty DeviceToken {_settingService.UserId}"), new Dictionary<string, string>{
                    {"UserId", _settingService.UserId.ToString()},
                    {"Platform", _deviceService.Platform.ToString()}
                });
                return false;
            }

            // This resolves to the private overload that takes the token, which is where the login
            // check and server calls happen.
            return await RegisterForRemoteNotifictionAsync(_settingService.DeviceToken);
        }

        public async Task<bool> UpdateRegisterForRemoteNotifictionWithTagAsync(string provinceName)
        {
            if (string.IsNullOrWhiteSpace(_settingService.DeviceToken))
            {
                _loggerService.LogError(new Exception($"[PushNotification] Empty DeviceToken for update"), new Dictionary<string, string>{
                    {"UserId", _settingService.UserId.ToString()},
                    {"Platform", _deviceService.Platform.ToString()}
                });
                return false;
            }

            // Unlike the plain path, this call posts to the tagged update endpoint and never to
            // create-or-update.
            return await UpdateForRemoteNotifictionAsync(_settingService.DeviceToken, provinceName);
        }

        public async Task<bool> UnregisterAsync()
        {
            try
            {
                // Returns false when nothing was registered, without calling the server.
                if (string.IsNullOrWhiteSpace(_settingService.RegistrationId))
                {
                    return false;
                }
                // A successful unregister does not clear RegistrationId here, so
                // EnsureRegistration will not register again until something else empties it.
                var isOk = await UnregisterAsync(_settingService.RegistrationId);
                if (!isOk)
                {
                    _loggerService.LogError(new Exception("[PushNotification] failed on unregister user"));
                }
                return isOk;
            }
            catch (Exception ex)
            {
                // This catch covers exceptions from the request layer, such as the typed errors
                // that RequestService throws for non-success statuses.
                _loggerService.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true only when both the id lookup and the create-or-update post succeed. Every
        /// other path returns false.
        /// </summary>
        private async Task<bool> RegisterForRemoteNotifictionAsync(string deviceToken)
        {
            try
            {
                // Registration depends on IsLoggedIn, which is set when credentials are saved.
                if (!_settingService.IsLoggedIn)
                {
                    _loggerService.LogError(new Exception("[PushNotification] The user is not logged in"));
                    return false;
                }

                // The id is stored before create-or-update runs and cleared if that step fails, so
                // EnsureRegistration retries.
                _settingService.RegistrationId = await GetRegistrationIdAsync(deviceToken);

                // If the server returned a null id, ToString throws here. The catch below then
                // clears the id, so a null lookup counts as a failed registration.
                _loggerService.RegisterCustomEvent("PushNotifications_Registration", new Dictionary<string, string>{
                    {"RegistrationId", _settingService.RegistrationId.ToString()},
                    {"UserId", _settingService.UserId.ToString()},
                    {"Platform", _deviceService.Platform.ToString()}
                });

                // The same request shape serves the plain path and the tagged path, and only the
                // endpoint differs.
                var deviceRegistration = GetPushNotificationsDeviceRegistrationRequest(deviceToken);
                var isOk = await CreateOrUpdateRegistrationAsync(_settingService.RegistrationId, deviceRegistration);
                if (!isOk)
                {
                    _settingService.RegistrationId = string.Empty;
                    _loggerService.LogError(new Exception("[PushNotification] CreateOrUpdateRegistrationAsync failed"));
                }
                return isOk;
            }
            catch (Exception ex)
            {
                // Any exception is handled here, whether it comes from the id lookup, the event
                // logging or the post. Clearing the id leaves the device unregistered in settings
                // so that a retry can happen.
                _settingService.RegistrationId = string.Empty;
                _loggerService.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Mirrors the plain registration but records no custom event. The province travels in the
        /// URL, not in the request's Tags.
        /// </summary>
        private async Task<bool> UpdateForRemoteNotifictionAsync(string deviceToken, string provinceName)
        {
            try
            {
                if (!_settingService.IsLoggedIn)
                {
                    _loggerService.LogError(new Exception("[PushNotification] The user is not logged in"));
                    return false;
                }

                // This fetches the id again even if one was just stored, and it overwrites
                // whatever value settings held.
                _settingService.RegistrationId = await GetRegistrationIdAsync(deviceToken);

                var deviceRegistration = GetPushNotificationsDeviceRegistrationRequest(deviceToken);
                var isOk = await UpdateRegistrationAsync(_settingService.RegistrationId, provinceName, deviceRegistration);
                if (!isOk)
                {
                    _settingService.RegistrationId = string.Empty;
                    _loggerService.LogError(new Exception($"[PushNotification] CreateOrUpdateRegistrationAsync failed for: {provinceName}"));
                }
                return isOk;
            }
            catch (Exception ex)
            {
                _settingService.RegistrationId = string.Empty;
                _loggerService.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// PostAsync&lt;string&gt; uses string for both request and result, so the null body is
        /// sent as the JSON text "null". The response body is deserialized into the registration
        /// id.
        /// </summary>
        private async Task<string> GetRegistrationIdAsync(string handle)
        {
            var getRegistrationIdUrl = $"{GetRegistrationIdUrl}/{handle}";
            // The device token is put into the path without escaping, and the body is null.
            return await _requestProvider.PostAsync<string>(getRegistrationIdUrl, null);
        }

        /// <summary>
        /// Any platform other than iOS gets the Firebase value. The Tags list is the same constant
        /// on every registration, whatever the province.
        /// </summary>
        private PushNotificationsDeviceRegistrationRequest GetPushNotificationsDeviceRegistrationRequest(string deviceToken)
        {
            return new PushNotificationsDeviceRegistrationRequest()
            {
                Tags = Constants.Notifications.SubscriptionTags,
                Handle = deviceToken,
                Platform = Device.RuntimePlatform == Device.iOS ? EPlatform.AppleiOSPushService : EPlatform.AndroidFirebaseCloudMessaging
            };
        }

        /// <summary>
        /// The bool comes from the server's JSON body. A non-success status throws from the request
        /// layer instead and reaches the caller's catch.
        /// </summary>
        private async Task<bool> CreateOrUpdateRegistrationAsync(string registrationId, PushNotificationsDeviceRegistrationRequest deviceRegistration)
        {
            var createOrUpdateRegistrationUrl = $"{CreateOrUpdateRegistrationIdUrl}/{registrationId}";
            return await _requestProvider.PostAsync<PushNotificationsDeviceRegistrationRequest, bool>(createOrUpdateRegistrationUrl, deviceRegistration);
        }

        /// <summary>
        /// The id and province form two path segments. For example, id "abc" and province "Norte"
        /// give /api/PushNotifications/UpdateRegistrationWithTag/abc/Norte.
        /// </summary>
        private async Task<bool> UpdateRegistrationAsync(string registrationId, string provinceName, PushNotificationsDeviceRegistrationRequest deviceRegistration)
        {
            // The province name goes into the path unescaped, so names containing spaces or
            // accents depend on how HttpClient encodes the URI.
            var updateRegistrationUrl = $"{UpdateRegistrationUrl}/{registrationId}/{provinceName}";
            return await _requestProvider.PostAsync<PushNotificationsDeviceRegistrationRequest, bool>(updateRegistrationUrl, deviceRegistration);
        }

        /// <summary>
        /// The id is the only input, carried in the path. The body is again the serialized text
        /// "null", and the server's bool is returned.
        /// </summary>
        private async Task<bool> UnregisterAsync(string registrationId)
        {
            var unregisterUrl = $"{UnregisterUrl}/{registrationId}";
            return await _requestProvider.PostAsync<string, bool>(unregisterUrl, null);
        }
    }
}
