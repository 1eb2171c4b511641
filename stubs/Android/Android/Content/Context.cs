// Stand-in for Android.Content.Context (Mono.Android): every context of the app (activity, service, application)
// answers from the installed package the phone launched and starts activities through the phone.
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        public PackageManager PackageManager { get; } = new PackageManager();

        public string PackageName => AndroidSystem.Package.PackageName;

        public Resources Resources { get; } = new Resources();

        public Java.Lang.Object GetSystemService(string name) =>
            name == NotificationService ? new NotificationManager() : null;

        public void StartActivity(Intent intent) => AndroidSystem.StartActivity(intent);
    }
}
