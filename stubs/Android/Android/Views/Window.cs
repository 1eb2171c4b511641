// Stand-in for Android.Views.Window, StatusBarVisibility and SystemUiFlags (Mono.Android): an activity's window,
// whose decor view holds the content view, and its status bar color.
using System;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public enum StatusBarVisibility
    {
        Visible = 0
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LayoutStable = 0x100,
        LayoutFullscreen = 0x400
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context) => DecorView = new ViewGroup(context);

        public ViewGroup DecorView { get; }

        public Color StatusBarColor { get; set; }

        public void SetStatusBarColor(Color color) => StatusBarColor = color;
    }
}
