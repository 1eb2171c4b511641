using FenviLix.Mobile.Models.Enums;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Outcome of one water parameter with the advice to correct it. The messages hold HTML
    /// bold tags; ProductName is a drawable name and AmbProcedureId 0 means no guide.
    /// </summary>
    public class WaterAnalysisResult
    {
        public string AnalysisName { get; set; }
        public string ValueToChange { get; set; }
        public bool IsSuccess { get; set; }
        public TypeWaterAnalysisResult TypeWaterAnalysisResult { get; set; }
        public int AmbProcedureId { get; set; }
        public string ImportantMessage { get; set; }
        public string SolutionMessage { get; set; }
        public string WarningMessage { get; set; }
        public string Note { get; set; }
        public string ProductName { get; set; }
        public string ProductShopUrl { get; set; }
    }
}
