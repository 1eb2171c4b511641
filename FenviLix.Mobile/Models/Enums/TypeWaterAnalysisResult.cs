/*
 * Result levels in declared order: High is 0, Low is 1 and Medium is 2, so the numbers are not
 * ascending.
 */
namespace FenviLix.Mobile.Models.Enums
{
    public enum TypeWaterAnalysisResult
    {
        High, Low, Medium
    }
}
