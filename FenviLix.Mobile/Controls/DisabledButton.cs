/*
 * Button subclass that adds no members and only gives a distinct type.
 */
using Xamarin.Forms;

namespace FenviLix.Mobile.Controls
{
    public class DisabledButton : Button
    {
        public DisabledButton()
        {
        }
    }
}
