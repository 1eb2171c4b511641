/*
 * Page appearing and disappearing hooks; only OnAppearing returns a Task that can be awaited.
 */
using System.Threading.Tasks;

namespace FenviLix.Mobile.Interfaces
{
    public interface IPageLifeCylceEvents
    {
        Task OnAppearing();

        void OnDisappearing();
    }
}
