// Stand-in for Xamarin.Essentials (its netstandard build throws on every device call): the phone's own build
// of the device features the app calls. DeviceActions is not a library member: the Browser, Launcher, Share
// sheet (and the Android stand-in's notifications) report through it what the device did, for the phone's screen.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class DeviceActions
    {
        public static event Action<string> Performed;

        public static void Report(string what) => Performed?.Invoke(what);
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Internet
    }

    public static class Connectivity
    {
        // Settable here: the phone's offline/online commands switch it.
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string name;

        private DevicePlatform(string name) => this.name = name;

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name ?? string.Empty;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public static class AppInfo
    {
        // Settable here: the Android stand-in's Platform.Init sets the manifest's versionName.
        public static string VersionString { get; set; }
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double height, double density)
        {
            Height = height;
            Density = density;
        }

        public double Height { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        // A 1080 x 1920 phone screen at density 3, in physical pixels.
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1920, 3);
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            DeviceActions.Report($"Browser ({launchMode}) opened {uri}");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        // The URI is taken as given (e.g. whatsapp://send?phone=...&text=...).
        public static Task OpenAsync(string uri)
        {
            DeviceActions.Report($"Launcher opened {uri}");
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            DeviceActions.Report($"Share sheet: {request.Text} {request.Uri}");
            return Task.CompletedTask;
        }
    }
}
