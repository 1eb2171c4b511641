/*
 * Keeps the local notification store in step with the server. Each list fetch saves every returned
 * notification locally. It then deletes local entries the server no longer returns and answers
 * with the full local list. A detail fetch updates one local record with the server's full
 * content, marks it as not new, and returns the stored copy. The lists and details are requested
 * per platform, using Device.RuntimePlatform in the URL.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Api;
using FenviLix.Mobile.Services.Request;
using Xamarin.Forms;

namespace FenviLix.Mobile.Services.Notifications
{
    public class NotificationService : INotificationService
    {
        private readonly IRequestService _requestProvider;
        private readonly IDataBaseOperations _databaseService;


        #region Endpoints

        /// <summary>
        /// Base path for all notification endpoints. The platform and id segments are appended with
        /// string.Format.
        /// </summary>
        private const string NotificationsUrl = "/api/notification";
        private const string GetMostRecentsUrl = NotificationsUrl + "/GetMostRecent";

        //  Platform
        private const string GetNotificationsEndpoint = NotificationsUrl + "/{0}";

        //idNotification, platform
        private const string GetNotificationDetailsEndpoint = NotificationsUrl + "/{0}" + "/{1}";

        #endregion

        public NotificationService(IRequestService requestProvider, IDataBaseOperations databaseService)
        {
            _requestProvider = requestProvider;
            _databaseService = databaseService;
        }

        public async Task<List<Notification>> GetNotifications()
        {
            // The platform name becomes the last path segment, so on Android the request goes to
            // /api/notification/Android.
            string uri = string.Format(GetNotificationsEndpoint, Device.RuntimePlatform);

            List<NotificationResponse> notificationListFromService =
                await _requestProvider.GetAsync<List<NotificationResponse>>(uri);

            return await SaveLocallyAndGetCleaned(notificationListFromService);

        }

        public async Task<List<Notification>> GetMostRecentNotifications()
        {
            //No necesita parámetros, devuelve por el Device del token
            List<NotificationResponse> notificationListFromService =
                await _requestProvider.GetAsync<List<NotificationResponse>>(GetMostRecentsUrl);

            return await SaveLocallyAndGetCleaned(notificationListFromService);
        }

        // Cuando el usuario pulsa en el registro de una notificación.
        public async Task<Notification> GetNotificationDetailsById(string notificationId)
        {

            // The id comes first and the platform second. For example, id 42 on iOS gives
            // /api/notification/42/iOS.
            string uri = string.Format(GetNotificationDetailsEndpoint, notificationId, Device.RuntimePlatform);

            //Obtenemos la notificación
            var notificationResponse =
                await _requestProvider.GetAsync<NotificationResponse>(uri);

            //Actualizamos la nueva notificación en la bbdd local
            var notificationSaved = await _databaseService.GetNotificationsByIdAsync(notificationResponse.Id);
            // The local record is looked up by the server id and must already exist, typically
            // saved earlier by a list fetch.
            notificationSaved.SendTime = notificationResponse.SendTime;
            notificationSaved.Title = notificationResponse.Title;
            notificationSaved.Body = notificationResponse.Body;
            // Opening the details clears the new flag on the stored notification.
            notificationSaved.IsNew = false;

            await _databaseService.SaveNotificationAsync(notificationSaved);

            // The record is re-read after saving, so the caller gets the stored version rather
            // than the object edited here.
            return await _databaseService.GetNotificationsByIdAsync(notificationSaved.NotificationId);

        }

        public async Task<List<Notification>> GetOnlyLocalNotifications()
        {
            return await _databaseService.GetAllNotificationsAsync();
        }

        private async Task<List<Notification>> SaveLocallyAndGetCleaned(
            List<NotificationResponse> notificationListFromService)
        {
            //Save all the new notification on database Local
            foreach (var notificationReponse in notificationListFromService)
            {
                // Only the id, send time and title are taken from a list entry; the body is filled
                // in later by a detail fetch.
                var notification = new Notification()
                {
                    NotificationId = notificationReponse.Id,
                    SendTime = notificationReponse.SendTime,
                    Title = notificationReponse.Title,
                };

                await _databaseService
                    .SaveNotificationAsync(notification);
            }

            // Stale entries are removed only after the new ones are saved, so the returned list
            // holds exactly the server's current notifications plus nothing older.
            await CleanOldNotifications(notificationListFromService);

            //get all notifications on local database
            return await _databaseService.GetAllNotificationsAsync();
        }

        //Elimina las que están en local
        //pero que no están en el servidor
        private async Task CleanOldNotifications(List<NotificationResponse> serverNotifications)
        {
            //Asegurarnos que no es nulo
            if (serverNotifications != null)
            {
                // Every local notification is checked against the server list by id. For example,
                // with server ids {1, 2} and local ids {1, 2, 3}, only 3 is removed. An empty
                // server list removes all local notifications, while a null one skips cleaning.
                var localNotifications = await GetOnlyLocalNotifications();

                foreach (var localNotification in localNotifications)
                {
                    //si no existe la notificación en el server, la borramos en el local (porque ya no estará en el server)
                    bool isPresentInWebService =
                        serverNotifications.Exists(
                            delegate (NotificationResponse x) { return x.Id == localNotification.NotificationId; });
                    if (!isPresentInWebService)
                    {
                        await _databaseService.RemoveNotification(localNotification);
                    }
                }
            }
        }
    }
}
