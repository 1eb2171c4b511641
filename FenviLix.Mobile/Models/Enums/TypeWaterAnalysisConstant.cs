/*
 * Keys water analysis constants by measure; the four values match the four DoWaterAnalysis inputs.
 */
namespace FenviLix.Mobile.Models.Enums
{
    public enum TypeWaterAnalysisConstant
    {
        Ph, Chlorine, Alkanility, Stabilizer
    }
}
