// Stand-in for HtmlLabel.Forms.Plugin (not served by any registry here): a Label whose text is HTML.
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
        public HtmlLabel()
        {
            TextType = TextType.Html;
        }
    }
}
