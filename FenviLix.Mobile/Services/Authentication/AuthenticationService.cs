using FenviLix.Mobile.Data;
using static FenviLix.Mobile.Helpers.Constants;
using FenviLix.Mobile.Services.PushNotifications;
using FenviLix.Mobile.Services.Request;
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.Services.Users;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Authentication
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly ISettingsService _settingsService;
        private readonly IUserService _userService;
        private readonly IRequestService _requestProvider;
        private readonly IPushNotificationsService _pushNotificationsService;
        private readonly IDataBaseOperations _databaseService;

        public AuthenticationService(ISettingsService settingsService, IUserService userService, IRequestService requestProvider, IPushNotificationsService pushNotificationsService, IDataBaseOperations databaseService)
        {
            _settingsService = settingsService;
            _userService = userService;
            _requestProvider = requestProvider;
            _pushNotificationsService = pushNotificationsService;
            _databaseService = databaseService;
        }

        /// <summary>
        /// Checks the local sign-in, then asks the server with the database user's name and email.
        /// Network errors propagate to the caller.
        /// </summary>
        public async Task<bool> IsAuthenticatedAndValidUser()
        {
            if (!_settingsService.IsLoggedIn)
                return false;

            if (!await _userService.ExistLocalUserTable())
                return false;

            var user = await _userService.GetLocalUser();
            if (user == null)
                return false;

            return await IsActiveUser(user.Name, user.Email);
        }

        public async Task<bool> IsActiveUser(string name, string email)
        {
            string isActiveUserUrl = string.Format(RequestProvider.IsActiveUserEndpoint, name, email);
            return await _requestProvider.GetAsync<bool>(isActiveUserUrl);
        }

        /// <summary>
        /// No minimum or latest version exists anywhere (no endpoint, no setting), so there is
        /// nothing to compare the app's version with and every version is valid.
        /// </summary>
        public Task<bool> IsValidMobileVersion()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Brings the device back to a fresh install before a sign-in. The DeviceToken is kept,
        /// since Firebase gives it only once.
        /// </summary>
        public async Task CleanLocalProfile()
        {
            // Must run while RegistrationId is still set.
            await _pushNotificationsService.UnregisterAsync();

            _settingsService.IsLoggedIn = false;
            _settingsService.UserId = 0;
            _settingsService.UserName = string.Empty;
            _settingsService.Email = string.Empty;
            _settingsService.IsMemberUser = false;
            _settingsService.RegistrationId = string.Empty;
            _settingsService.WelcomeFinished = false;
            _settingsService.FirstProfileFinished = false;

            await _databaseService.ClearUserAsync();
            await _databaseService.ClearPremiumProfileAsync();
            await _databaseService.CleanSettingRegisterDates();
        }
    }
}
