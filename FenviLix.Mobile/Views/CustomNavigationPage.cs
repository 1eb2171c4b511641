using Xamarin.Forms;

namespace FenviLix.Mobile.Views
{
    /// <summary>
    /// Navigation page the Android renderer lays out itself; while the renderer's base layout pass
    /// runs it sets IgnoreLayoutChange, and those size changes are not handled here.
    /// </summary>
    public class CustomNavigationPage : NavigationPage
    {
        public CustomNavigationPage(Page root) : base(root)
        {
        }

        public bool IgnoreLayoutChange { get; set; }

        protected override void OnSizeAllocated(double width, double height)
        {
            if (!IgnoreLayoutChange)
                base.OnSizeAllocated(width, height);
        }
    }
}
