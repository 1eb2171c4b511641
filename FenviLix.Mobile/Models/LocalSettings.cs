using System;
using SQLite;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Single settings row (Id 1) with the dates of the user's last decisions on the prompts.
    /// </summary>
    public class LocalSettings
    {
        [PrimaryKey]
        public int Id { get; set; }
        public DateTimeOffset? LastDateNewsletterUserDecision { get; set; }
        public DateTimeOffset? LastDateReviewAppDecision { get; set; }
        public DateTimeOffset? LastOwnerWithOldPoolAppDecision { get; set; }
        public int LastWeatherNotificationId { get; set; }
    }
}
