// Stand-in for Android.Content.PM (Mono.Android): PackageManager answers GetPackageInfo from the head's
// AndroidManifest.xml (versionName, versionCode); ScreenOrientation and Permission as the head uses them.
using System;
using Android.Host;

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }

        public string VersionName { get; internal set; }

        public int VersionCode { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var package = AndroidSystem.Package;
            // Any name but the app's own throws InvalidOperationException here; Android throws
            // PackageManager.NameNotFoundException and also knows other installed packages.
            if (packageName != package.PackageName)
                throw new InvalidOperationException($"PackageManager.NameNotFoundException: {packageName}");
            return new PackageInfo { PackageName = package.PackageName, VersionName = package.VersionName, VersionCode = package.VersionCode };
        }
    }
}
