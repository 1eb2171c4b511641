/*
 * Runs a water analysis from four readings in the order stabilizer, alkanility, pH, chlore, and
 * returns a summary.
 */
using FenviLix.Mobile.Models;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.WaterAnalysis
{
    public interface IWaterAnalysisService
    {
        Task<WaterAnalysisSummary> DoWaterAnalysis(double stabilizerValue, double alkanilityValue, double phValue, double chloreValue);
    }
}
