using SQLite;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// One step of a maintenance guide. ImageUrl is a drawable name; AmbProcedureId 0 means no
    /// link to another guide.
    /// </summary>
    public class Step
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int AmbId { get; set; }
        public int Order { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public bool HasVideo { get; set; }
        public string DangerTip { get; set; }
        public string WarningTip { get; set; }
        public int AmbProcedureId { get; set; }
        public bool HasLinkToWaterAnalysis { get; set; }

        public bool HasDangerTip => !string.IsNullOrEmpty(DangerTip);
        public bool HasWarningTip => !string.IsNullOrEmpty(WarningTip);
        public bool HasProcedureLink => AmbProcedureId > 0;
    }
}
