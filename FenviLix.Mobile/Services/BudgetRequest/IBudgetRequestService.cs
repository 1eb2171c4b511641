/*
 * Single asynchronous call that posts a budget request and takes no arguments.
 */
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.BudgetRequest
{
    public interface IBudgetRequestService
    {
        Task PostBudgetRequestAsync();
    }
}
