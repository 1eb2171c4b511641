/*
 * Navigation parameter passing one Question together with whether an active plan exists.
 */
namespace FenviLix.Mobile.Models.NavigationHelpers
{
    public class QuestionDetailNavigationData
    {
        public Question Question { get; set; }
        public bool HasActivePlan { get; set; }
    }
}
