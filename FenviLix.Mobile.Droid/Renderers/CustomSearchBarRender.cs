/*
 * Restyles every Xamarin.Forms SearchBar on Android by reaching into the native SearchView's inner
 * views, which it looks up by their platform resource names. When the element changes it keeps the
 * field expanded, clears the plate background and swaps the search and close icons for app
 * drawables. The close button gets a handler that empties both the typed text and the query.
 */
using System;
using Android.Content;
using Android.Widget;
using FenviLix.Mobile.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SearchBar), typeof(CustomSearchBarRender))]
namespace FenviLix.Mobile.Droid.Renderers
{
    public class CustomSearchBarRender : SearchBarRenderer
    {
        #region constructor
        public CustomSearchBarRender(Context context) : base(context)
        {
        }
        #endregion     

        #region protected methods
        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                var searchView = Control;
                searchView.Iconified = true;
                // Setting iconified by default to false leaves the search field open rather than
                // collapsed to a single icon.
                searchView.SetIconifiedByDefault(false);

                var PlateId = searchView.Context.Resources.GetIdentifier("android:id/search_plate", null, null);
                var plateView = searchView.FindViewById(PlateId);
                // A transparent plate removes the platform's own background under the text field.
                plateView.SetBackgroundColor(Color.Transparent.ToAndroid());

                var IconSearchId = searchView.Context.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
                var searchIconView = searchView.FindViewById(IconSearchId);
                (searchIconView as ImageView).SetImageResource(Resource.Drawable.ic_search);

                var IconCloseId = searchView.Context.Resources.GetIdentifier("android:id/search_close_btn", null, null);
                var closeView = searchView.FindViewById(IconCloseId);
                // Removed first, so a control kept across element changes holds the handler once.
                closeView.Click -= CloseBtn_Click;
                closeView.Click += CloseBtn_Click;
                (closeView as ImageView).SetImageResource(Resource.Drawable.ic_close);

            }
        }
        #endregion

        #region events
        private void CloseBtn_Click(object sender, EventArgs e)
        {
            var searchView = Control;
            var textViewId = searchView.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);
            EditText searchTextView = (EditText)searchView.FindViewById(textViewId);
            // Both the inner text field and the query are cleared. The false argument stops the
            // empty query from being submitted.
            searchTextView.Text = string.Empty;
            searchView.SetQuery("", false);
        }
        #endregion
    }
}
