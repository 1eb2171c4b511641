// Stand-in for Xamarin.Essentials.Interfaces (not served by any registry here): the injectable interfaces the
// app registers in Locator, and their implementations doing the work through the static Xamarin.Essentials stand-in.
using System.Threading.Tasks;

namespace Xamarin.Essentials.Interfaces
{
    /// <summary>
    /// Holds only the int, bool and string Get and Set overloads, while the library's interface
    /// also has ContainsKey, Remove, Clear, the long, double, float and DateTime overloads and
    /// shared-name variants.
    /// </summary>
    public interface IPreferences
    {
        int Get(string key, int defaultValue);
        bool Get(string key, bool defaultValue);
        string Get(string key, string defaultValue);
        void Set(string key, int value);
        void Set(string key, bool value);
        void Set(string key, string value);
    }

    public interface IBrowser
    {
        Task OpenAsync(string uri);
        Task OpenAsync(string uri, BrowserLaunchMode launchMode);
    }

    public interface IDeviceInfo
    {
        DevicePlatform Platform { get; }
    }

    public interface ILauncher
    {
        Task OpenAsync(string uri);
    }

    public interface IAppInfo
    {
        string VersionString { get; }
    }
}

namespace Xamarin.Essentials.Implementation
{
    using Xamarin.Essentials.Interfaces;

    public class PreferencesImplementation : IPreferences
    {
        public int Get(string key, int defaultValue) => Preferences.Get(key, defaultValue);
        public bool Get(string key, bool defaultValue) => Preferences.Get(key, defaultValue);
        public string Get(string key, string defaultValue) => Preferences.Get(key, defaultValue);
        public void Set(string key, int value) => Preferences.Set(key, value);
        public void Set(string key, bool value) => Preferences.Set(key, value);
        public void Set(string key, string value) => Preferences.Set(key, value);
    }

    public class BrowserImplementation : IBrowser
    {
        public Task OpenAsync(string uri) => Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        public Task OpenAsync(string uri, BrowserLaunchMode launchMode) => Browser.OpenAsync(uri, launchMode);
    }

    public class DeviceInfoImplementation : IDeviceInfo
    {
        public DevicePlatform Platform => DeviceInfo.Platform;
    }

    public class LauncherImplementation : ILauncher
    {
        public Task OpenAsync(string uri) => Launcher.OpenAsync(uri);
    }

    public class AppInfoImplementation : IAppInfo
    {
        public string VersionString => AppInfo.VersionString;
    }
}
