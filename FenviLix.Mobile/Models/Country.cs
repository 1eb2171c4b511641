using SQLite;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Reference row loaded from the seed data.
    /// </summary>
    public class Country
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
