// Stand-in for Android.Text.Html, ISpanned, FromHtmlOptions and TextUtils.TruncateAt (Mono.Android). FromHtml
// gives the text a person reads: tags dropped, line breaks kept, entities decoded.
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var text = Regex.Replace(source, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</p\s*>", "\n\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", string.Empty);
            // The result holds plain text only, while Android's Spanned also keeps bold, italics
            // and links as spans.
            return new Spanned(WebUtility.HtmlDecode(text).Trim());
        }

        private sealed class Spanned : Java.Lang.Object, ISpanned
        {
            private readonly string text;

            public Spanned(string text) => this.text = text;

            public override string ToString() => text;
        }
    }

    public static class TextUtils
    {
        public sealed class TruncateAt : Java.Lang.Object
        {
            private readonly string name;

            private TruncateAt(string name) => this.name = name;

            public static TruncateAt End { get; } = new TruncateAt("END");

            public override string ToString() => name;
        }
    }
}
