// Stand-in for Android.App.Service (Mono.Android): the base of the app's services, a Context of the app.
using Android.Content;

namespace Android.App
{
    public abstract class Service : Context
    {
    }
}
