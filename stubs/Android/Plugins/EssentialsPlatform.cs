// Stand-in for the Android part of Xamarin.Essentials (Xamarin.Essentials.Platform; the shared part is
// stubs/Xamarin.Essentials). Init gives AppInfo the installed package's versionName, as Essentials reads it from
// the package manager on a phone.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle)
        {
            AppInfo.VersionString = activity.PackageManager.GetPackageInfo(activity.PackageName, 0).VersionName;
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
