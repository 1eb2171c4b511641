// Stand-ins for the Android-only parts of the plugins the head initialises in MainActivity (their shared parts,
// where the app uses any, are in stubs/<Package>): Rg.Plugins.Popup's Popup.Init, Acr.UserDialogs'
// UserDialogs.Init, FFImageLoading's CachedImageRenderer.Init, HtmlLabel's HtmlLabelRenderer.Initialize,
// PanCardView's CardsViewRenderer.Preserve, Plugin.Permissions' PermissionsImplementation and
// Plugin.CurrentActivity's CrossCurrentActivity. Nothing here has work to do on the phone: the popup stack is
// PopupNavigation, alerts go through the app's DialogService, and the app requests no permission.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Context context, Bundle bundle)
        {
        }
    }
}

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static void Init(Activity activity)
        {
        }
    }
}

namespace FFImageLoading.Forms.Droid
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}

namespace LabelHtml.Forms.Plugin.Droid
{
    public static class HtmlLabelRenderer
    {
        public static void Initialize()
        {
        }
    }
}

namespace PanCardView.Droid
{
    public static class CardsViewRenderer
    {
        public static void Preserve()
        {
        }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Context AppContext { get; }
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivity();

        private sealed class CurrentActivity : ICurrentActivity
        {
            public Context AppContext => Application.Context;
        }
    }
}
