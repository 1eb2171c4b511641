/*
 * Navigation parameter carrying two enum values, TypeAmbList and TypeAmbElementalGroupName, to a
 * destination page.
 */
using FenviLix.Mobile.Models.Enums;
namespace FenviLix.Mobile.Models.NavigationHelpers
{
    public class AmbListNavigation
    {
        public TypeAmbList TypeAmbList { get; set; }
        public TypeAmbElementalGroupName TypeAmbElementalGroupName { get; set; }
    }
}
