using System.Collections.Generic;
using SQLite;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Maintenance guide. A null TypeAmbElementalGroupName marks a fundamental guide; otherwise it
    /// holds the TypeAmbElementalGroupName member's name. Steps live in their own table.
    /// </summary>
    public class Amb
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int ProcedureId { get; set; }
        public string Title { get; set; }
        public string TypeAmbElementalGroupName { get; set; }
        public bool IsGroup { get; set; }

        [Ignore]
        public List<Step> Steps { get; set; }
    }
}
