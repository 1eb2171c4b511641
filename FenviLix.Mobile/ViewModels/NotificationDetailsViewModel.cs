/*
 * Shows one notification by taking the Notification passed as navigation data and then replacing
 * it with the details fetched by its id. Until the fetch returns, the passed object is what the
 * view binds to. If the fetch fails, the error is only logged, and the passed object stays in
 * place.
 */
using System;
using System.Threading.Tasks;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Notifications;
using FenviLix.Mobile.ViewModels.Base;

namespace FenviLix.Mobile.ViewModels
{
    public class NotificationDetailsViewModel : ViewModelBase
    {
        private readonly INotificationService _notificationService;

        private Notification _notification;
        public Notification Notification
        {
            get => _notification;
            set
            {
                if (Equals(_notification, value))
                {
                    return;
                }

                _notification = value;
                OnPropertyChanged();
            }
        }

        public NotificationDetailsViewModel(INotificationService notificationService, 
            IDialogService dialogService, INavigationService navigationService, 
            ILoggerService loggerService) : base(dialogService, navigationService, loggerService)
        {
            _notificationService = notificationService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // The as cast yields null when the navigation data is not a Notification. In that
            // case, reading NotificationId below throws inside the try, and the exception is only
            // logged.
            Notification = navigationData as Notification;

            IsBusy = true;
            try
            {
                Notification = await _notificationService.GetNotificationDetailsById(Notification.NotificationId);
            }
            catch (Exception exception)
            {
                // The finally block below also clears IsBusy, so this reset repeats what already
                // happens on every path.
                IsBusy = false;
                LoggerService.LogError(exception);
            }
            finally
            {
                IsBusy = false;
            }

            // Base initialization runs whether or not the details were fetched.
            await base.InitializeAsync(navigationData);
        }
    }
}
