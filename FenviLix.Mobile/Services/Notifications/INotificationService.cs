/*
 * Gets all notifications, only the local ones, or the most recent ones as lists, and fetches one
 * notification's details by its string id.
 */
using FenviLix.Mobile.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Notifications
{
    public interface INotificationService
    {
        Task<List<Notification>> GetNotifications();
        Task<Notification> GetNotificationDetailsById(string notificationId);
        Task<List<Notification>> GetOnlyLocalNotifications();
        Task<List<Notification>> GetMostRecentNotifications();
    }
}
