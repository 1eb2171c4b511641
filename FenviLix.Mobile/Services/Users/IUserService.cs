/*
 * Creates, updates and checks users both remotely and locally, reads the local user's name and
 * email, and stores authentication credentials. It also tracks decisions about the newsletter, app
 * review and app sharing, and about unread weather notifications.
 */
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Api;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Users
{
    public interface IUserService
    {
        Task<UserRequest> CreateUserAsync(UserRequest user);
        Task UpdateUserAsync(string name,string email);
        Task<bool> IsExistUser(string email);
        Task<bool> ExistLocalUserTable();
        Task<User> GetAndSaveUserData(string email);
        Task<bool> ShowNewsletterConfirmation();
        Task UpdateNewsletterLastDateDecision();
        Task UpdateNewsletterConfirmation(bool isNewsletterConfirmation);
        Task<bool> ShowReviewAppMessage();
        Task UpdateReviewAppLastDateDecision();
        Task UpdateAppReviewed(bool isAppReviewed);
        Task UpdateAppShared(bool isAppShared);
        Task<string> GetUserName();
        Task<User> GetLocalUser();
        Task<string> GetUserEmail();
        /// <summary>
        /// The only synchronous member; it returns the review URL chosen for the running platform.
        /// </summary>
        string GetUrlForReviewByPlatform();
        Task SaveAuthenticationCredentials(User user);
        Task UpdateLocalAuthenticationCredentials(string userName, string email);
        Task<bool> HasUnreadWeatherNotification();
        Task SaveWeatherNotificationId(int weatherId);
        Task SetNoneWeatherNotificationUnread();
    }
}
