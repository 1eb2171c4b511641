// Stand-in for Android.OS.Build.VERSION and BuildVersionCodes (Mono.Android): the phone runs Android 10 (API 29).
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        N = 24,
        Q = 29
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }
}
