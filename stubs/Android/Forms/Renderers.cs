// Stand-in for Xamarin.Forms.Platform.Android's renderers: ElementChangedEventArgs, IVisualElementRenderer,
// VisualElementRenderer/ViewRenderer, LabelRenderer (a TextView), SearchBarRenderer (a SearchView) and
// AppCompat.NavigationPageRenderer (holding the inflated toolbar). The phone creates the renderer an element's
// type is registered with (Android.Host.AndroidSystem.EnsureRenderer) and calls SetElement, which runs
// OnElementChanged and follows the element's property changes.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            if (Element != null)
                Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        // The phone does not measure native views, so there is no layout to redo.
        public void UpdateLayout()
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            RemoveAllViews();
            AddView(control);
        }
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Only Text reaches the TextView in this stub; Xamarin.Forms' LabelRenderer also applies
        /// the label's font, colours and alignment.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
                SetNativeControl(new TextView(Context));
            Control.Text = e.NewElement.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName)
                Control.Text = Element.Text;
        }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, SearchView>
    {
        public SearchBarRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Only Text reaches the SearchView in this stub; Xamarin.Forms' SearchBarRenderer also
        /// applies the placeholder, colours and font.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
                SetNativeControl(new SearchView(Context));
            Control.SetQuery(e.NewElement.Text, false);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == SearchBar.TextProperty.PropertyName)
                Control.SetQuery(Element.Text, false);
        }
    }

    public static class ContextExtensions
    {
        /// <summary>
        /// Divides by the fixed Density of 3, whereas Xamarin.Forms reads the density from the
        /// context's display metrics.
        /// </summary>
        public static double FromPixels(this Context self, double pixels) => pixels / AndroidSystem.Density;
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            new global::Android.Graphics.Color(self.IsDefault ? 0 : (int)(
                ((uint)Math.Round(self.A * 255) << 24) | ((uint)Math.Round(self.R * 255) << 16) |
                ((uint)Math.Round(self.G * 255) << 8) | (uint)Math.Round(self.B * 255)));
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && ChildCount == 0 && FormsAppCompatActivity.ToolbarResource != 0)
                AddView(AndroidSystem.Package.Inflate(Context, FormsAppCompatActivity.ToolbarResource));
        }

        // The toolbar across the top, the page below it.
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // The toolbar is a fixed 56 units tall (168 pixels at Density 3), whereas
            // Xamarin.Forms takes its height from the theme's action bar size.
            var toolbarHeight = (int)(56 * AndroidSystem.Density);
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child is AndroidX.AppCompat.Widget.Toolbar)
                    child.Layout(0, 0, r - l, toolbarHeight);
                else
                    child.Layout(0, toolbarHeight, r - l, b - t);
            }
        }
    }
}
