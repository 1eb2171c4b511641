using SQLite;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Province of Spain, loaded from the seed data.
    /// </summary>
    public class Province
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
