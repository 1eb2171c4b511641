/*
 * A Label subclass whose empty constructor adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace FenviLix.Mobile.Controls
{
    public class HtmlLabel : Label
    {
        public HtmlLabel()
        {
            
        }
    }
}
