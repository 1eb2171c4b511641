// Stand-in for AndroidX AppCompat (Xamarin.AndroidX.AppCompat): AppCompatActivity, the base of the head's
// activities, and the Toolbar view layout/Toolbar declares.
using Android.Content;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }
    }
}
