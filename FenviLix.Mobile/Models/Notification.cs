using System;
using SQLite;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Local copy of a back office notification, keyed by the server id. A new row is unread.
    /// </summary>
    public class Notification
    {
        [PrimaryKey]
        public string NotificationId { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTime SendTime { get; set; }
        public bool IsNew { get; set; } = true;
    }
}
