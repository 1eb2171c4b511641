/*
 * Exposes user and app-state values as properties backed by a key-value preference store. Each
 * getter and setter reads or writes the entry whose key is the property's own name. While nothing
 * has been stored, a getter returns 0, false or an empty string.
 */
using Xamarin.Essentials.Interfaces;

namespace FenviLix.Mobile.Services.Settings
{
    public class SettingsService : ISettingsService
    {
        private readonly IPreferences _preferences;
        
        #region UserData
        /// <summary>
        /// Because nameof supplies the key, renaming any of these properties changes where its
        /// value is stored, and values saved under the old name are no longer read back.
        /// </summary>
        public int UserId
        {
            get => _preferences.Get(nameof(UserId), 0);
            set => _preferences.Set(nameof(UserId), value);
        }

        public bool IsLoggedIn
        {
            get => _preferences.Get(nameof(IsLoggedIn), false);
            set => _preferences.Set(nameof(IsLoggedIn), value);
        }

        public string UserName
        {
            get => _preferences.Get(nameof(UserName), string.Empty);
            set => _preferences.Set(nameof(UserName), value);
        }

        public string Email
        {
            get => _preferences.Get(nameof(Email), string.Empty);
            set => _preferences.Set(nameof(Email), value);
        }

        public bool IsMemberUser
        {
            get => _preferences.Get(nameof(IsMemberUser), false);
            set => _preferences.Set(nameof(IsMemberUser), value);
        }

        #endregion
        
        
        public bool WelcomeFinished
        {
            get =>  _preferences.Get(nameof(WelcomeFinished), false);
            set => _preferences.Set(nameof(WelcomeFinished), value);
        }

        public bool FirstProfileFinished
        {
            get => _preferences.Get(nameof(FirstProfileFinished), false);
            set => _preferences.Set(nameof(FirstProfileFinished), value);
        }

        public string DeviceToken
        {
            get => _preferences.Get(nameof(DeviceToken), string.Empty);
            set => _preferences.Set(nameof(DeviceToken), value);

        }

        public string RegistrationId
        {
            get => _preferences.Get(nameof(RegistrationId), string.Empty);
            set => _preferences.Set(nameof(RegistrationId), value);
        }

        /// <summary>
        /// All properties read and write through this injected store and nothing is cached in
        /// fields, so every get reflects the store's current value.
        /// </summary>
        public SettingsService(IPreferences preferences)
        {
            _preferences = preferences;
        }
    }
}
