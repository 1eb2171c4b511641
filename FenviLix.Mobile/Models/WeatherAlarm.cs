namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Tomorrow's weather alert as shown on the notifications screen; only its type and date are
    /// set.
    /// </summary>
    public class WeatherAlarm : Api.WeatherNotificationResponse
    {
    }
}
