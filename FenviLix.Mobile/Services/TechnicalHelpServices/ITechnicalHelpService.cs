/*
 * Fetches plan info for the help board and schedule attendance plans, and the list of active
 * plans.
 */
using FenviLix.Mobile.Models.Api;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.TechnicalHelpServices
{
    public interface ITechnicalHelpService
    {
        Task<PlanInfoResponse> GetHelpBoardSuscriptionPlan();
        Task<PlanInfoResponse> GetScheduleAttendancePlan();
        Task<List<PlanInfoResponse>> GetActivePlans();
    }
}
