// Stand-in for Android.Util.Log and TypedValue (Mono.Android). Log writes to the device log (the phone's
// standard error), as "E/tag: message".
using Android.Host;

namespace Android.Util
{
    public static class Log
    {
        public static int Error(string tag, string msg) => AndroidSystem.WriteLog('E', tag, msg);

        public static int Info(string tag, string msg) => AndroidSystem.WriteLog('I', tag, msg);
    }

    public class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
    }
}
