// Stand-in for the Android.Widget views the head's renderers use (TextView, EditText, ImageView, SearchView).
// A SearchView holds the framework's parts under the ids Resources.GetIdentifier gives "android:id/...":
// search_mag_icon (ImageView) and search_plate (View) holding search_src_text (EditText) and search_close_btn
// (ImageView).
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public Java.Lang.ICharSequence TextFormatted { get; set; }

        public string Text
        {
            get => TextFormatted?.ToString() ?? string.Empty;
            set => TextFormatted = new Java.Lang.String(value);
        }

        public TextUtils.TruncateAt Ellipsize { get; set; }

        public PaintFlags PaintFlags { get; set; }

        public bool SingleLine { get; private set; }

        public int MaxLines { get; private set; } = int.MaxValue;

        public float LineSpacingExtra { get; private set; }

        public float LineSpacingMultiplier { get; private set; } = 1;

        /// <summary>
        /// Only the flag is stored here and MaxLines is left as it was; Android's
        /// setSingleLine(true) also limits the view to one line.
        /// </summary>
        public void SetSingleLine(bool singleLine) => SingleLine = singleLine;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetLineSpacing(float add, float mult)
        {
            LineSpacingExtra = add;
            LineSpacingMultiplier = mult;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        /// <summary>The drawable resource shown.</summary>
        public int ImageResource { get; private set; }

        public void SetImageResource(int resId) => ImageResource = resId;
    }

    public class SearchView : ViewGroup
    {
        private readonly EditText query;

        public SearchView(Context context) : base(context)
        {
            var plate = new ViewGroup(context) { Id = AndroidSystem.FrameworkId("id/search_plate") };
            query = new EditText(context) { Id = AndroidSystem.FrameworkId("id/search_src_text") };
            plate.AddView(query);
            plate.AddView(new ImageView(context) { Id = AndroidSystem.FrameworkId("id/search_close_btn") });
            AddView(new ImageView(context) { Id = AndroidSystem.FrameworkId("id/search_mag_icon") });
            AddView(plate);
        }

        public bool Iconified { get; set; }

        public bool IconifiedByDefault { get; private set; } = true;

        public string Query => query.Text;

        public void SetIconifiedByDefault(bool iconified) => IconifiedByDefault = iconified;

        /// <summary>
        /// The submit argument is ignored here, while Android, when it is true, passes the query to
        /// the listener's onQueryTextSubmit.
        /// </summary>
        public void SetQuery(string query, bool submit) => this.query.Text = query;
    }
}
