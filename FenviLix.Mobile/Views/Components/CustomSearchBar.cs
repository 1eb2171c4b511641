/*
 * A SearchBar subclass with no added members or behavior of its own.
 */
using Xamarin.Forms;

namespace FenviLix.Mobile.Views.Components
{
    public class CustomSearchBar:SearchBar
    {
        public CustomSearchBar ()
        {
        }
    }
}
