using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenviLix.Mobile.Interfaces;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Api;
using FenviLix.Mobile.Services;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Notifications;
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.Services.Weather;
using FenviLix.Mobile.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using FenviLix.Mobile.Helpers;

namespace FenviLix.Mobile.ViewModels
{
    /// <summary>
    /// Notification list with a next-day weather alert for members whose profile country is
    /// "España", plus an unread counter.
    /// </summary>
    public class NotificationsViewModel : ViewModelBase, IPageLifeCylceEvents
    {
        private readonly INotificationService _notificationService;
        private readonly IWeatherService _weatherService;
        private readonly ISettingsService _settingsService;
        private readonly IPremiumService _premiumService;
        private readonly IBrowser _browserService;
        private readonly IUserService _userService;

        private WeatherAlarm _weatherAlarm;
        public WeatherAlarm WeatherAlarm {
            get => _weatherAlarm;
            set
            {
                if (Equals(_weatherAlarm, value))
                {
                    return;
                }

                _weatherAlarm = value;
                OnPropertyChanged();
            }
        }
        
        private string _weatherNotificationTitle;
        public string WeatherNotificationTitle
        {
            get => _weatherNotificationTitle;
            set
            {
                if (string.Equals(_weatherNotificationTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                _weatherNotificationTitle = value;
                OnPropertyChanged();
            }
        }

        private string _weatherNotificationDescription;
        public string WeatherNotificationDescription
        {
            get => _weatherNotificationDescription;
            set
            {
                if (string.Equals(_weatherNotificationDescription, value, StringComparison.Ordinal))
                {
                    return;
                }

                _weatherNotificationDescription = value;
                OnPropertyChanged();
            }
        }

        private bool _isWeatherVisible;
        public bool IsWeatherVisible
        {
            get => _isWeatherVisible;
            set
            {
                if (_isWeatherVisible == value)
                {
                    return;
                }

                _isWeatherVisible = value;
                OnPropertyChanged();
            }
        }

        private bool _isPremium;
        public bool IsPremium
        {
            get => _isPremium;
            set
            {
                if (_isPremium == value)
                {
                    return;
                }

                _isPremium = value;
                OnPropertyChanged();
            }
        }

        private bool _isDeafultCountry;
        public bool IsDeafultCountry
        {
            get => _isDeafultCountry;
            set
            {
                if (_isDeafultCountry == value)
                {
                    return;
                }

                _isDeafultCountry = value;
                OnPropertyChanged();
            }
        }

        private bool _hasNotNotifications;
        public bool HasNotNotifications
        {
            get => _hasNotNotifications;
            set
            {
                if (_hasNotNotifications == value)
                {
                    return;
                }

                _hasNotNotifications = value;
                OnPropertyChanged();
            }
        }

        private string _notificationsCounter;
        public string NotificationsCounter
        {
            get => _notificationsCounter;
            set
            {
                if (string.Equals(_notificationsCounter, value, StringComparison.Ordinal))
                {
                    return;
                }

                _notificationsCounter = value;
                OnPropertyChanged();
            }
        }
        
        private ObservableCollection<Notification> _notifications;
        public ObservableCollection<Notification> Notifications
        {
            get => _notifications;
            set
            {
                if (Equals(_notifications, value))
                {
                    return;
                }

                _notifications = value;
                OnPropertyChanged();
            }
        }

        private int? _newNotificationsLenght;
        public int? NewNotificationsLenght
        {
            get => _newNotificationsLenght;
            set
            {
                if (Equals(_newNotificationsLenght, value)) return;

                _newNotificationsLenght = value;
                OnPropertyChanged();
            }
        }

        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value)
                {
                    return;
                }

                _isRefreshing = value;
                OnPropertyChanged();
            }
        }

        private ICommand _notificationSelectedCommand;
        public ICommand NotificationSelectedCommand
        {
            get => _notificationSelectedCommand;
            private set
            {
                if (Equals(_notificationSelectedCommand, value))
                {
                    return;
                }

                _notificationSelectedCommand = value;
                OnPropertyChanged();
            }
        }
        
        private ICommand _updateNotificationsCommand;
        public ICommand UpdateNotificationsCommand
        {
            get => _updateNotificationsCommand;
            private set
            {
                if (Equals(_updateNotificationsCommand, value))
                {
                    return;
                }

                _updateNotificationsCommand = value;
                OnPropertyChanged();
            }
        }
        
        private ICommand _goToSuggestedWebShopCommand;
        public ICommand GoToSuggestedWebShopCommand
        {
            get => _goToSuggestedWebShopCommand;
            private set
            {
                if (Equals(_goToSuggestedWebShopCommand, value))
                {
                    return;
                }

                _goToSuggestedWebShopCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand _goToStoreCommand;
        public ICommand GoToStoreCommand
        {
            get => _goToStoreCommand;
            private set
            {
                if (Equals(_goToStoreCommand, value))
                {
                    return;
                }

                _goToStoreCommand = value;
                OnPropertyChanged();
            }
        }

        public NotificationsViewModel(IDialogService dialogService, INavigationService navigationService, 
            ILoggerService loggerService, INotificationService notificationService, IWeatherService weatherService,
            ISettingsService settingsService, IPremiumService premiumService, IBrowser browserService,
            IUserService userService) : base(dialogService, navigationService, loggerService)
        {
            _notificationService = notificationService;
            _weatherService = weatherService;
            _settingsService = settingsService;
            _premiumService = premiumService;
            _browserService = browserService;
            _userService = userService;
            
            NotificationSelectedCommand = new Command<Notification>(async (notification) => await GoToNotificationDetail(notification));
            UpdateNotificationsCommand = new Command(async () => await RefreshWeatherAndNotificationData());
            GoToSuggestedWebShopCommand = new Command<string>(async (link) => await GoToSuggestedWebShop(link));
            GoToStoreCommand = new Command(async () => await GoToStore());
            
            // Initial counter text shown before the first load finishes.
            NotificationsCounter = "0 notificaciones";
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // The weather alert loads before the list, because the counter computed at the end of
            // the list load reads IsWeatherVisible.
            await LoadWeatherAndNotificationData();
            await base.InitializeAsync(navigationData);
        }

        /// <summary>
        /// First load from InitializeAsync; it drives IsBusy, while the pull-to-refresh path drives
        /// IsRefreshing. An error is logged and leaves whatever data was already set.
        /// </summary>
        private async Task LoadWeatherAndNotificationData()
        {
            IsBusy = true;
            try
            {
                await LoadWeatherNotifications();
                await LoadNotifications();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }
            finally
            {
                IsBusy = false;
            }
        }
        
        private async Task RefreshWeatherAndNotificationData()
        {
            IsRefreshing = true;
            try
            {
                await LoadWeatherNotifications();
                await LoadNotifications();
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Only members get past the first check. IsPremium is only ever set to true here; a later
        /// refresh that finds no alert hides the earlier one.
        /// </summary>
        private async Task LoadWeatherNotifications()
        {
            // imposible que un usuario no premium
            // vea la alerta meteorológica
            if (_settingsService.IsMemberUser == false)
            {
                return;
            }
            
            IsPremium = true;
            
            PremiumProfile premiumProfile = await _premiumService.GetLocalPremiumProfile();
            // Compared exactly to "España"; any other spelling or casing of the country hides the
            // weather alert.
            IsDeafultCountry = Constants.DefaultCountryName == premiumProfile.Country;
            
            if (IsDeafultCountry)
            {
                SetWeatherTitle(premiumProfile);
                
                // A null response means there is no alert for tomorrow: nothing is shown and no id
                // is saved.
                WeatherNotificationResponse weatherLastNotification
                    = await _weatherService.GetWeatherAlarmForTomorrow(premiumProfile.ProvinceInstallation);

                if (weatherLastNotification != null)
                {
                    SetWeatherNotificationData(weatherLastNotification);
                    // The saved id is what HasUnreadWeatherNotification later depends on, together
                    // with the clearing done in OnAppearing.
                    await SaveLastWeatherNotificationId(weatherLastNotification.Id);
                }
                else
                {
                    IsWeatherVisible = false;
                }
            }
        }

        private async Task SaveLastWeatherNotificationId(int id)
        {
            await _userService.SaveWeatherNotificationId(id);
        }
        
        private void SetWeatherNotificationData(WeatherNotificationResponse weatherLastNotification)
        {
            IsWeatherVisible = true;

            WeatherAlarm = new WeatherAlarm
            {
                WeatherAlarmType = weatherLastNotification.WeatherAlarmType,
                CreatedDate = weatherLastNotification.CreatedDate
            };
        }
        
        private void SetWeatherTitle(PremiumProfile premiumProfile)
        {
            // The province is upper-cased for the title; a null province throws here and the load
            // is logged as failed.
            WeatherNotificationTitle = string.Format(
                Resources.WeatherNotificationsTitle, premiumProfile.ProvinceInstallation.ToUpper());
        }

        private async Task GoToSuggestedWebShop(string link)
        {
            await _browserService.OpenAsync(link, BrowserLaunchMode.External);
        }

        private async Task LoadNotifications()
        {
            List<Notification> localNotifications = await _notificationService.GetMostRecentNotifications();

            Notifications = new ObservableCollection<Notification>(localNotifications);
            // HasNotNotifications is true only for an empty list, not for a null one. A null list
            // would already have thrown in the ObservableCollection constructor above.
            HasNotNotifications = localNotifications != null && localNotifications.Count == 0;
            
            await SetNotificationUnreadedLenght(localNotifications);
        }
        
        /// <summary>
        /// Se carga únicamente notificaciones del usuario (no las de clima)
        /// para que el cálculo del modelo no genere discrepancias en el
        /// consumo ISRA - API (cuando se consumen notificaciones paginadas).
        /// </summary>
        /// <returns></returns>
        private async Task LoadOnlyLocalNotifications()
        {
            IsRefreshing = true;
            try
            {
                List<Notification> localNotifications = await _notificationService.GetOnlyLocalNotifications();

                Notifications = new ObservableCollection<Notification>(localNotifications);
                await SetNotificationUnreadedLenght(localNotifications);
            }
            catch (Exception e)
            {
                LoggerService.LogError(e);
            }
            finally
            {
                IsRefreshing = false;
            }
        }
        
        /// <summary>
        /// Example: 2 unread items plus an unread weather alert give 3, so the badge shows 3. The
        /// text counts a visible alert once, so it reads "3 notificaciones" too; a visible alert
        /// already read adds one to the text but not to the badge.
        /// </summary>
        private async Task SetNotificationUnreadedLenght(List<Notification> localNotifications)
        {
            int unreadedNotificationLenght =
                localNotifications.Where(x => x.IsNew).Count();

            // Se añade las de tiempo/clima
            bool hasUnreadWeatherNotification = await _userService.HasUnreadWeatherNotification();
            if (hasUnreadWeatherNotification)
            {
                unreadedNotificationLenght = unreadedNotificationLenght + 1;
            }

            int totalNotificationsLenght = IsWeatherVisible && !hasUnreadWeatherNotification
                ? unreadedNotificationLenght + 1
                : unreadedNotificationLenght;

            NotificationsCounter = $"{totalNotificationsLenght} notificaciones";
            
            // A count of 0 becomes null, presumably so the badge can be hidden by a binding on
            // null.
            NewNotificationsLenght = unreadedNotificationLenght <= 0
                ? null
                : (int?)unreadedNotificationLenght;
        }

        private async Task GoToNotificationDetail(Notification notification)
        {
            await NavigationService.NavigateToAsync<NotificationDetailsViewModel>(notification);
        }
        
        private async Task GoToStore()
        {
            await _browserService.OpenAsync("https://www.poolshop.example/tienda-de-productos-para-piscinas/", BrowserLaunchMode.External);
        }
        
        #region IPageLifeCylceEvents

        /// <summary>
        /// Marks the weather alert as read and then reloads only the user's own notifications, so
        /// the counter is recomputed without the unread-weather extra.
        /// </summary>
        public async Task OnAppearing()
        {
            // la nueva información (estado de notificaciones locales)
            // se procesa una vez carga la interfaz.
            // Se realiza esto para mantener las propiedades del
            // binding bajo la notación de visual state manager (Datatriggers)
            await _userService.SetNoneWeatherNotificationUnread();
            await LoadOnlyLocalNotifications();
        }

        public void OnDisappearing()
        {
        }

        #endregion
    }
}
