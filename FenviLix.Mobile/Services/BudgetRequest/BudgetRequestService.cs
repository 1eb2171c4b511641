/*
 * Sends a budget request for the signed-in user. The user row is read from the local database, and
 * its id, name and email are copied into a request object that is posted to the budget endpoint.
 */
using FenviLix.Mobile.Data;
using static FenviLix.Mobile.Helpers.Constants;
using FenviLix.Mobile.Models.Api;
using FenviLix.Mobile.Services.Request;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.BudgetRequest
{
    public class BudgetRequestService : IBudgetRequestService
    {
        private readonly IRequestService _requestProvider;
        private readonly IDataBaseOperations _databaseService;

        public BudgetRequestService(IRequestService requestProvider, IDataBaseOperations databaseService)
        {
            _requestProvider = requestProvider;
            _databaseService = databaseService;
        }

        /// <summary>
        /// Needs a local user row for the data sent.
        /// </summary>
        public async Task PostBudgetRequestAsync()
        {
            // If this returns null, reading user.UserId below throws a NullReferenceException
            // before anything is posted.
            var user = await _databaseService.GetUserAsync();
            var budgetRequest = new BudgetRequestRequest()
            {
                UserId = user.UserId,
                Name = user.Name,
                Email = user.Email
            };
            await _requestProvider.PostAsync(RequestProvider.PostBudgetRequestEndpoint, budgetRequest);
        }
    }
}
