// Stand-in for Xamarin.Forms.Platform.Android's platform services (what Forms.Init puts in Device.PlatformServices),
// its device info and system resources. The main thread is the one Forms.Init runs on and its
// SynchronizationContext (the phone's message loop): BeginInvokeOnMainThread posts there, IsInvokeRequired is
// true on any other thread, timers and the animation ticker call back there.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Host;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        private readonly SynchronizationContext context;
        private readonly Thread thread;

        public AndroidPlatformServices()
        {
            // With no current SynchronizationContext, the base class posts to the thread pool, not
            // to this thread, so posted work can see IsInvokeRequired as true; Forms on Android
            // posts to the main looper.
            context = SynchronizationContext.Current ?? new SynchronizationContext();
            thread = Thread.CurrentThread;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != thread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here, while Forms on Android reads the device's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => context.Post(_ => action(), null);

        public Ticker CreateTicker() => new MainThreadTicker(context);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        // Android's text sizes in device units (Material type scale).
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync().ConfigureAwait(false) : null;
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() =>
            new AppStorage(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));

        /// <summary>
        /// Only a report is written here; Forms on Android starts a view activity for the URI.
        /// </summary>
        public void OpenUriAction(Uri uri) => DeviceActions.Report($"Opened {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => context.Post(__ =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => AndroidSystem.FinishAll();

        // The phone has no layout engine of its own: a native view asks for a small fixed size.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(40, 20));

        private sealed class MainThreadTicker : Ticker
        {
            private readonly SynchronizationContext context;
            private Timer timer;

            public MainThreadTicker(SynchronizationContext context) => this.context = context;

            protected override void EnableTimer() =>
                timer = new Timer(_ => context.Post(__ => SendSignals(), null), null, 16, 16);

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        // The app's isolated storage (Forms' image cache): a folder of its personal folder.
        private sealed class AppStorage : IIsolatedStorageFile
        {
            private readonly string root;

            public AppStorage(string root) => this.root = root;

            private string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
                Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                Task.FromResult<Stream>(File.Open(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }
    }

    // A 1080 x 1920 phone at density 3, upright.
    internal sealed class AndroidDeviceInfo : Internals.DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => AndroidSystem.Density;
    }

    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary here, where Forms on Android supplies the Device.Styles entries such
        /// as the title and body styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
