/*
 * Asks the server for tomorrow's weather alarm for a province by building a GET path under the
 * weather notifications controller.
 */
using FenviLix.Mobile.Models.Api;
using FenviLix.Mobile.Services.Request;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Weather
{
    public class WeatherService : IWeatherService
    {
        private readonly IRequestService _requestProvider;
        private const string WeatherControllerUrl = "/api/WeatherNotifications";
        private const string GetAlarmForTomorrowUrl = WeatherControllerUrl + "/GetAlarmForTomorrow/{0}";

        public WeatherService(IRequestService requestProvider)
        {
            _requestProvider = requestProvider;
        }

        public async Task<WeatherNotificationResponse> GetWeatherAlarmForTomorrow(string provinceName)
        {
            // The province name is inserted into the path as given, with no URL encoding in this
            // method; the response is deserialized by the request service.
            string apiDailyAlarm = string.Format(GetAlarmForTomorrowUrl, provinceName);
            return await _requestProvider.GetAsync<WeatherNotificationResponse>(apiDailyAlarm);
        }
    }
}
