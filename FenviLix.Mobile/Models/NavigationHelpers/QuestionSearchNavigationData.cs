/*
 * Navigation parameter carrying an observable collection of Question items and whether an active
 * plan exists.
 */
using System.Collections.ObjectModel;
namespace FenviLix.Mobile.Models.NavigationHelpers
{
    public class QuestionSearchNavigationData
    {
        public ObservableCollection<Question> Questions { get; set; }
        public bool HasActivePlan { get; set; }
    }
}
