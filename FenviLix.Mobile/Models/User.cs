using SQLite;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Signed-in user as kept in the local database; the table holds a single row.
    /// </summary>
    public class User
    {
        [PrimaryKey]
        public int UserId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public bool NewsletterAccepted { get; set; }
        public bool ReviewedApp { get; set; }
        public bool SharedApp { get; set; }
        public bool HasWeatherUnreadNotification { get; set; }
    }
}
