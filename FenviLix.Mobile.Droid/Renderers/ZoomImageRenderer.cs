using System.ComponentModel;
using Android.Content;
using Android.Widget;
using FenviLix.Mobile.Controls;
using FenviLix.Mobile.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ZoomImage), typeof(ZoomImageRenderer))]

namespace FenviLix.Mobile.Droid.Renderers
{
    /// <summary>
    /// Renderer for ZoomImage: shows the drawable named by Source in an ImageView that fills the
    /// element, which the zoom page lays over the whole page.
    /// </summary>
    public class ZoomImageRenderer : ViewRenderer<ZoomImage, ImageView>
    {
        #region Constructor
        public ZoomImageRenderer(Context context) : base(context)
        {
        }
        #endregion

        #region overrides
        protected override void OnElementChanged(ElementChangedEventArgs<ZoomImage> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
                SetNativeControl(new ImageView(Context));
            SetSource();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == ZoomImage.SourceProperty.PropertyName)
                SetSource();
        }
        #endregion

        #region private methods
        private void SetSource()
        {
            // Source is a drawable's name; a name the app does not hold gives 0, which shows nothing.
            var drawableId = Context.Resources.GetIdentifier(Element.Source, "drawable", Context.PackageName);
            Control.SetImageResource(drawableId);
        }
        #endregion
    }
}
