/*
 * Reads the installed package's version name and version code from the Android package manager,
 * fetching the package info afresh on each call with no extra flags.
 */
using Android.App;
using FenviLix.Mobile.Interfaces;

namespace FenviLix.Mobile.Droid.Services
{
    public class ApplicationVersion : IApplicationVersion
    {
        public string GetVersion()
        {
            var context = Application.Context;
            var packageManager = context.PackageManager;
            var packageInfo = packageManager.GetPackageInfo(context.PackageName, 0);

            return packageInfo.VersionName;
        }

        public string GetBuild()
        {
            var context = Application.Context;
            var packageManager = context.PackageManager;
            var packageInfo = packageManager.GetPackageInfo(context.PackageName, 0);

            // The numeric version code is returned as a string.
            return packageInfo.VersionCode.ToString();
        }
    }
}
