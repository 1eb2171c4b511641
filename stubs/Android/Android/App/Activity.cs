// Stand-in for Android.App.Activity (Mono.Android). The phone (Android.Host.AndroidSystem) creates an activity
// with its Intent and runs OnCreate; SetContentView inflates the app's layout into the window and
// FindViewById looks in it; the theme is the style the [Activity] attribute (or the manifest) names.
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        public Intent Intent { get; set; }

        public Window Window { get; private set; }

        public Resources.Theme Theme { get; private set; }

        internal void Attach(Intent intent, string theme)
        {
            Intent = intent;
            Window = new Window(this);
            Theme = new Resources.Theme(theme?.Replace("@style/", ""));
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public void SetContentView(int layoutResID)
        {
            Window.DecorView.RemoveAllViews();
            Window.DecorView.AddView(AndroidSystem.Package.Inflate(this, layoutResID));
        }

        public T FindViewById<T>(int id) where T : View => (T)Window.DecorView.FindViewById(id);

        internal void PerformCreate()
        {
            OnCreate(null);
            OnStart();
        }

        internal void PerformDestroy() => OnDestroy();

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
    }
}
