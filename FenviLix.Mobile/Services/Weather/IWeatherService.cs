/*
 * Gets the weather alarm for tomorrow for the given province name.
 */
using FenviLix.Mobile.Models.Api;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Weather
{
    public interface IWeatherService
    {
        Task<WeatherNotificationResponse> GetWeatherAlarmForTomorrow(string provinceName);
    }
}
