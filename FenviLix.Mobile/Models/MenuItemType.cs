/*
 * Menu entry kinds: Home is 0 and Logout is 1.
 */
namespace FenviLix.Mobile.Models
{
    public enum MenuItemType
    {
        Home,
        Logout
    }
}
