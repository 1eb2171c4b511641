namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Results of one analysis. When the stabilizer fails the other three stay null.
    /// </summary>
    public class WaterAnalysisSummary
    {
        public WaterAnalysisResult StabilizerResult { get; set; }
        public WaterAnalysisResult AlkanilityResult { get; set; }
        public WaterAnalysisResult PhResult { get; set; }
        public WaterAnalysisResult ChlorineResult { get; set; }

        public bool IsAllSuccess()
        {
            return StabilizerResult?.IsSuccess == true
                && AlkanilityResult?.IsSuccess == true
                && PhResult?.IsSuccess == true
                && ChlorineResult?.IsSuccess == true;
        }
    }
}
