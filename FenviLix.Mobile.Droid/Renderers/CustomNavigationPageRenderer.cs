/*
 * Lays out a CustomNavigationPage on Android so that every child view other than the toolbar fills
 * the whole area given to the renderer. It also reports that area to the page in
 * device-independent units. The page's IgnoreLayoutChange flag is true only while the base layout
 * runs.
 */
using Android.Content;
using AndroidX.AppCompat.Widget;
using FenviLix.Mobile.Droid.Renderers;
using FenviLix.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(CustomNavigationPage), typeof(CustomNavigationPageRenderer))]

namespace FenviLix.Mobile.Droid.Renderers
{
    public class CustomNavigationPageRenderer : NavigationPageRenderer
    {
        #region Constructor
        public CustomNavigationPageRenderer(Context context) : base(context)
        {
        }
        #endregion

        #region Properties
        IPageController PageController => Element;

        CustomNavigationPage CustomNavigationPage => Element as CustomNavigationPage;
        #endregion

        #region Protected Methods
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            CustomNavigationPage.IgnoreLayoutChange = true;

            base.OnLayout(changed, l, t, r, b);

            CustomNavigationPage.IgnoreLayoutChange = false;

            var width = r - l;
            var height = b - t;

            // FromPixels divides by screen density, so 1080 by 1920 pixels at density 3 becomes
            // 360 by 640.
            PageController.ContainerArea = new Rectangle(
                0,
                0,
                Context.FromPixels(width),
                Context.FromPixels(height));

            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                // Pages are placed at the origin at full size, not below the toolbar, so content
                // can run under it.
                if (!(child is Toolbar))
                    child.Layout(0, 0, width, height);

            }
        }
        #endregion
    }
}
