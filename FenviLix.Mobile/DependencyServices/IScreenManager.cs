/*
 * Platform hook that shows or hides the status bar, enters or leaves full-screen mode, and reads
 * the screen size as a Xamarin.Forms Size.
 */
using Xamarin.Forms;

namespace FenviLix.Mobile.DependencyServices
{
    public interface IScreenManager
    {
        void HideStatusBar();
        void ShowStatusBar();
        void EnterFullScreen();
        void ExitFullScreen();
        Size ScreenSize();
    }
}
