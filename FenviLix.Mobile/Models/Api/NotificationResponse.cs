/*
 * Data shape for a notification returned by the API: identifier, title, body text and send time.
 */
using System;

namespace FenviLix.Mobile.Models.Api
{
    public class NotificationResponse
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTime SendTime { get; set; }
    }
}
