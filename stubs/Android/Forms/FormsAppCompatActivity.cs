// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity that hosts a Forms
// application. OnCreate inflates the toolbar and tab bar layouts the app names (TabLayoutResource and
// ToolbarResource, set before it); LoadApplication hands the application to the phone, which shows its pages
// (the main page is rendered whenever it is set), and routes the pages' alerts and action sheets to the phone's
// Dialogs; OnStart sends the app's Start.
using Android.Host;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.Tabs;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        private Application application;
        private bool started;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        internal Toolbar Toolbar { get; private set; }

        internal TabLayout TabLayout { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (ToolbarResource != 0)
                Toolbar = (Toolbar)AndroidSystem.Package.Inflate(this, ToolbarResource);
            if (TabLayoutResource != 0)
                TabLayout = (TabLayout)AndroidSystem.Package.Inflate(this, TabLayoutResource);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application != null && !started)
            {
                started = true;
                application.SendStart();
            }
        }

        protected void LoadApplication(Application application)
        {
            this.application = application;
            AndroidSystem.WatchDialogs();
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    ShowMainPage();
            };
            ShowMainPage();
        }

        // The platform renders the application's main page whenever it is set, which enables it (its alerts wait
        // for that).
        private void ShowMainPage()
        {
            if (application.MainPage != null)
                AndroidSystem.EnsureRenderer(application.MainPage);
        }

        public void SetStatusBarColor(global::Android.Graphics.Color color) => Window.SetStatusBarColor(color);
    }
}
