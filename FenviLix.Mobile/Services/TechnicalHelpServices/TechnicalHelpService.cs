/*
 * Fetches the current user's subscription plans from three backend endpoints. Each method fills
 * the user id kept in settings into its URL template. It then passes the relative path to the
 * request service, which resolves it against the base URL and deserializes the JSON reply.
 */
using FenviLix.Mobile.Models.Api;
using FenviLix.Mobile.Services.Request;
using FenviLix.Mobile.Services.Settings;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.TechnicalHelpServices
{
    public class TechnicalHelpService : ITechnicalHelpService
    {
        private readonly IRequestService _requestProvider;
        private readonly ISettingsService _settingService;
        
        private const string SupportServicerUrl = "/api/Suscription";
        
        /// <summary>
        /// The {0} placeholder takes the user id, so UserId 42 gives
        /// /api/Suscription/GetHelpBoardSuscriptionPlan/42. If no id was ever stored, settings
        /// return 0 and the path ends in /0.
        /// </summary>
        private const string GetHelpBoardSuscriptionPlanUrl = SupportServicerUrl + "/GetHelpBoardSuscriptionPlan/{0}";
        private const string GetScheduleAttendancePlanUrl = SupportServicerUrl + "/GetScheduleAttendancePlan/{0}";
        private const string GetActivePlansUrl = SupportServicerUrl + "/GetActivePlans/{0}";

        public TechnicalHelpService(IRequestService requestProvider, ISettingsService settingService)
        {
            _requestProvider = requestProvider;
            _settingService = settingService;
        }

        public async Task<PlanInfoResponse> GetHelpBoardSuscriptionPlan()
        {
            string url = string.Format(GetHelpBoardSuscriptionPlanUrl, _settingService.UserId);
            // No token is passed, so the request carries no Authorization header.
            return await _requestProvider.GetAsync<PlanInfoResponse>(url);
        }

        public async Task<PlanInfoResponse> GetScheduleAttendancePlan()
        {
            string url = string.Format(GetScheduleAttendancePlanUrl, _settingService.UserId);
            return await _requestProvider.GetAsync<PlanInfoResponse>(url);
        }

        public async Task<List<PlanInfoResponse>> GetActivePlans()
        {
            string url = string.Format(GetActivePlansUrl, _settingService.UserId);
            return await _requestProvider.GetAsync<List<PlanInfoResponse>>(url);
        }
    }
}
