using FenviLix.Mobile.Models.Enums;
using SQLite;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Low, ideal and high limits of one water parameter, one row per type.
    /// </summary>
    public class WaterAnalysisConstant
    {
        [PrimaryKey]
        public TypeWaterAnalysisConstant Type { get; set; }
        public double LowValue { get; set; }
        public double IdealValue { get; set; }
        public double HighValue { get; set; }
    }
}
