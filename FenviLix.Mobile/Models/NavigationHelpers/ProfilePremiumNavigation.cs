/*
 * Navigation parameter with three flags that default to false when unset.
 */
namespace FenviLix.Mobile.Models.NavigationHelpers
{
    public class ProfilePremiumNavigation
    {
        public bool IsFirstLogin { get; set; }
        public bool IsOnlyPoolData { get; set; }
        public bool HiddenTabTitle { get; set; }
    }
}
