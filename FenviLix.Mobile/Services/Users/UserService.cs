/*
 * Keeps the user's account in step across the backend, the local database and the preference
 * settings. Creating or fetching a user maps the API reply into a local User and stores it through
 * SaveAuthenticationCredentials. Each profile-flag update copies the local user into a request,
 * changes one field, posts it, and changes the local record only after the post returns without
 * throwing. The Show methods use the local user's flags and the last decision date in local
 * settings to decide whether to prompt again, and the weather methods track an unread flag against
 * the last notification id.
 */
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Helpers;
using static FenviLix.Mobile.Helpers.Constants;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Api;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Request;
using FenviLix.Mobile.Services.Settings;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace FenviLix.Mobile.Services.Users
{
    public class UserService : IUserService
    {
        private readonly IRequestService _requestProvider;
        private readonly ILoggerService _loggerService;
        private readonly IDataBaseOperations _databaseService;
        private readonly ISettingsService _settingsService;

        public UserService(IRequestService requestProvider, ILoggerService loggerService, IDataBaseOperations databaseService, ISettingsService settingsService)
        {
            _requestProvider = requestProvider;
            _loggerService = loggerService;
            _databaseService = databaseService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// The same UserRequest type is sent and read back, so the reply's string Id must parse as
        /// an int; a non-numeric Id throws FormatException before anything is saved locally.
        /// </summary>
        public async Task<UserRequest> CreateUserAsync(UserRequest user)
        {
            string createUserUrl = string.Format(RequestProvider.CreateUserEndpoint);
            var createdUser = await _requestProvider.PostAsync(createUserUrl, user);
            var createdUserLocal = new User()
            {
                UserId = int.Parse(createdUser.Id),
                Email = createdUser.Email,
                Name = createdUser.Name,
                NewsletterAccepted = createdUser.NewsletterAccepted,
                ReviewedApp = createdUser.ReviewedApp,
                SharedApp = createdUser.SharedApp,
            };
            await SaveAuthenticationCredentials(createdUserLocal);
            return createdUser;
        }

        public async Task UpdateUserAsync(string name, string email)
        {
            // The full local record is used, so the posted request also carries the unchanged
            // newsletter, review and share flags along with the new name and email.
            User localUser = await GetLocalUser();
            UserRequest user = CreateUserRequestFromLocalUser(localUser);
            user.Name = name;
            user.Email = email;
            string url = string.Format(RequestProvider.UpdateUserEndpoint);
            await _requestProvider.PostAsync(url, user);
            // Runs only after the post succeeds, since the request service throws on any
            // non-success status; on failure the local name and email stay unchanged.
            await UpdateLocalAuthenticationCredentials(name, email);
        }

        /// <summary>
        /// The int UserId becomes the request's string Id, the reverse of the int.Parse used when
        /// saving API replies.
        /// </summary>
        private UserRequest CreateUserRequestFromLocalUser(User localUser)
        {
            return new UserRequest()
            {
                Id = localUser.UserId.ToString(),
                Name = localUser.Name,
                Email = localUser.Email,
                NewsletterAccepted = localUser.NewsletterAccepted,
                ReviewedApp = localUser.ReviewedApp,
                SharedApp = localUser.SharedApp,
            };
        }

        public async Task<bool> IsExistUser(string email)
        {
            string getUserUrl = string.Format(RequestProvider.IsExistUserEndpoint, email);
            return await _requestProvider.GetAsync<bool>(getUserUrl);
        }

        public async Task<User> GetAndSaveUserData(string email)
        {
            // Overwrites the stored login with whatever user the email lookup returns, mapping the
            // same fields as CreateUserAsync.
            UserResponse userResponse = await GetUserAsyncByEmail(email);
            var user = new User()
            {
                UserId = int.Parse(userResponse.Id),
                Email = userResponse.Email,
                Name = userResponse.Name,
                NewsletterAccepted = userResponse.NewsletterAccepted,
                ReviewedApp = userResponse.ReviewedApp,
                SharedApp = userResponse.SharedApp,
            };
            await SaveAuthenticationCredentials(user);
            return user;
        }

        public async Task<bool> ExistLocalUserTable()
        {
            // Any exception from the table check is logged and reported as false, so callers see a
            // missing table and a failed check the same way.
            var existUserTable = false;
            try
            {
                existUserTable = await _databaseService.ExistUserTable();
            }
            catch (Exception ex)
            {
                _loggerService.LogError(ex);
            }
            return existUserTable;

        }

        private async Task<UserResponse> GetUserAsyncByEmail(string email)
        {
            string getUserUrl = string.Format(RequestProvider.GetUserByEmailEndpoint, email);
            return await _requestProvider.GetAsync<UserResponse>(getUserUrl);
        }

        public async Task<string> GetUserName()
        {
            // GetUserName and GetUserEmail read the user stored in the database, not the copies
            // kept in settings.
            User user = await GetLocalUser();
            return user.Name;
        }

        public async Task<string> GetUserEmail()
        {
            User user = await GetLocalUser();
            return user.Email;
        }

        public async Task<User> GetLocalUser()
        {
            return await _databaseService.GetUserAsync();
        }

        public async Task SaveAuthenticationCredentials(User user)
        {
            // Preferences are written before the database, so if SaveOrUpdateUserAsync throws, the
            // settings already report the user as logged in with these values.
            _settingsService.IsLoggedIn = true;
            _settingsService.UserId = user.UserId;
            _settingsService.UserName = user.Name;
            _settingsService.Email = user.Email;
            await _databaseService.SaveOrUpdateUserAsync(user);
        }

        public async Task UpdateLocalAuthenticationCredentials(string userName, string email)
        {
            // The user is re-read from the database rather than passed in, so only name and email
            // change and all other stored fields are kept.
            User user = await _databaseService.GetUserAsync();
            user.Name = userName;
            user.Email = email;
            _settingsService.UserName = userName;
            _settingsService.Email = email;
            await _databaseService.SaveOrUpdateUserAsync(user);
        }

        public async Task<bool> ShowNewsletterConfirmation()
        {
            var showNewsletterConfirmation = false;
            bool isUserConfirmNewsletter = await IsUserConfirmNewsletter();
            // A user who has already accepted the newsletter is never prompted, and the local
            // settings are not read in that case.
            if (!isUserConfirmNewsletter)
            {
                LocalSettings localSettings = await _databaseService.GetLocalSettingsAsync();
                // With no local settings row the result stays false, so the prompt is not shown.
                if (localSettings != null)
                {
                    if (!localSettings.LastDateNewsletterUserDecision.HasValue)
                    {
                        showNewsletterConfirmation = true;
                    }
                    else
                    {
                        // The prompt comes back once the interval has passed since the last
                        // decision. For example, with an interval of 7 days, a decision made 10
                        // days ago gives a cutoff 3 days in the past, which is earlier than now,
                        // so the result is true.
                        var lastDateDecisionUserAllowed = localSettings.LastDateNewsletterUserDecision.Value.AddDays(Constants.LAST_NEWSLETTER_DECISION_DIFF_DAYS);
                        showNewsletterConfirmation = lastDateDecisionUserAllowed < DateTimeOffset.Now;
                    }
                }
            }
            return showNewsletterConfirmation;
        }

        private async Task<bool> IsUserConfirmNewsletter()
        {
            User user = await GetLocalUser();
            return user.NewsletterAccepted;
        }

        public async Task UpdateNewsletterLastDateDecision()
        {
            await _databaseService.UpdateNewsletterLastDateDecision();
        }

        public async Task UpdateNewsletterConfirmation(bool isNewsletterConfirmation)
        {
            var localUser = await GetLocalUser();
            var user = CreateUserRequestFromLocalUser(localUser);
            user.NewsletterAccepted = isNewsletterConfirmation;
            string url = string.Format(RequestProvider.UpdateUserEndpoint);
            await _requestProvider.PostAsync(url, user);
            localUser.NewsletterAccepted = isNewsletterConfirmation;
            await _databaseService.SaveOrUpdateUserAsync(localUser);
        }

        public async Task<bool> ShowReviewAppMessage()
        {
            var showReviewAppMessage = false;
            bool isReviewAppDoneLocally = await IsReviewAppDoneLocally();
            // Uses the same gating as the newsletter prompt. A user already marked as having
            // reviewed is never asked, missing settings give false, and otherwise the review
            // interval constant is added to the last decision date.
            if (!isReviewAppDoneLocally)
            {
                LocalSettings localSettings = await _databaseService.GetLocalSettingsAsync();
                if (localSettings != null)
                {
                    if (!localSettings.LastDateReviewAppDecision.HasValue)
                    {
                        showReviewAppMessage = true;
                    }
                    else
                    {
                        var lastDateDecisionUserAllowed = localSettings.LastDateReviewAppDecision.Value.AddDays(Constants.LAST_REVIEWAPP_DECISION_DIFF_DAYS);
                        showReviewAppMessage = lastDateDecisionUserAllowed < DateTimeOffset.Now;
                    }
                }
            }
            return showReviewAppMessage;
        }

        private async Task<bool> IsReviewAppDoneLocally()
        {
            User user = await GetLocalUser();
            return user.ReviewedApp;
        }

        public async Task UpdateReviewAppLastDateDecision()
        {
            await _databaseService.UpdateReviewAppLastDateDecision();
        }

        public async Task UpdateAppReviewed(bool isAppReviewed)
        {
            var localUser = await GetLocalUser();
            var user = CreateUserRequestFromLocalUser(localUser);
            user.ReviewedApp = isAppReviewed;
            string url = string.Format(RequestProvider.UpdateUserEndpoint);
            await _requestProvider.PostAsync(url, user);
            localUser.ReviewedApp = isAppReviewed;
            await _databaseService.SaveOrUpdateUserAsync(localUser);
        }

        public async Task UpdateAppShared(bool isAppShared)
        {
            var localUser = await GetLocalUser();
            var user = CreateUserRequestFromLocalUser(localUser);
            user.SharedApp = isAppShared;
            string url = string.Format(RequestProvider.UpdateUserEndpoint);
            await _requestProvider.PostAsync(url, user);
            localUser.SharedApp = isAppShared;
            await _databaseService.SaveOrUpdateUserAsync(localUser);
        }

        public string GetUrlForReviewByPlatform()
        {
            string url = string.Empty;
            // Only iOS and Android get a review URL; on any other platform the method returns an
            // empty string.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                url = "itms-apps://itunes.apple.com/app/id<APP_STORE_ID>?action=write-review";
            }
            else if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                url = "https://play.google.com/store/apps/details?id=<ANDROID_PACKAGE_ID>";
            }
            return url;
        }

        public async Task<bool> HasUnreadWeatherNotification()
        {
            User user = await GetLocalUser();
            return user.HasWeatherUnreadNotification;
        }

        public async Task SaveWeatherNotificationId(int weatherId)
        {
            var localSettings = await _databaseService.GetLocalSettingsAsync();
            // A missing settings row or a repeated id skips the update, so an id already recorded
            // does not mark the user unread again after SetNoneWeatherNotificationUnread has
            // cleared the flag.
            if (localSettings != null && localSettings.LastWeatherNotificationId != weatherId)
            {
                localSettings.LastWeatherNotificationId = weatherId;
                await _databaseService.SaveLocalSettingAsync(localSettings);
                User user = await GetLocalUser();
                user.HasWeatherUnreadNotification = true;
                await _databaseService.SaveOrUpdateUserAsync(user);
            }
        }

        public async Task SetNoneWeatherNotificationUnread()
        {
            User user = await GetLocalUser();
            // Clears the flag that SaveWeatherNotificationId sets and HasUnreadWeatherNotification
            // reports.
            user.HasWeatherUnreadNotification = false;
            await _databaseService.SaveOrUpdateUserAsync(user);
        }
    }
}
