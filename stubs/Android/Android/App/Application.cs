// Stand-in for Android.App.Application (Mono.Android): the app's process-wide Context, made by the phone when it
// launches the app.
using Android.Content;

namespace Android.App
{
    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }
}
