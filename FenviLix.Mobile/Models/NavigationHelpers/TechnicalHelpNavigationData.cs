/*
 * Navigation parameter holding one flag, HiddenBackTabTitle, which is false unless set.
 */
namespace FenviLix.Mobile.Models.NavigationHelpers
{
    public class TechnicalHelpNavigationData
    {
        public bool HiddenBackTabTitle { get; set; }
    }
}
