using System.Collections.Generic;
using SQLite;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Technical care plan with its features, which live in their own table.
    /// </summary>
    public class AttentionPlan
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Name { get; set; }

        [Ignore]
        public List<AttentionPlanFeature> Features { get; set; }
    }

    /// <summary>
    /// One feature line of an attention plan, kept in the plan's order.
    /// </summary>
    public class AttentionPlanFeature
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int AttentionPlanId { get; set; }
        public int Order { get; set; }
        public string Description { get; set; }
    }
}
