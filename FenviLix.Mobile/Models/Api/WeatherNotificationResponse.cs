/*
 * A weather alert from the API: its id, its alarm type from the Models.Enums enum, and its
 * creation time with offset.
 */
using System;
using FenviLix.Mobile.Models.Enums;
namespace FenviLix.Mobile.Models.Api
{
    public class WeatherNotificationResponse
    {
        public int Id { get; set; }
        public WeatherAlarmType WeatherAlarmType { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
    }
}
