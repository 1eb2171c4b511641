/*
 * Technical plan kinds with explicit values 1 and 2, so zero matches neither.
 */
namespace FenviLix.Mobile.Models.Enums
{
    public enum TechnicalPlanType
    {
        HelpBoard = 1,
        ScheduleAttendance = 2,
    }
}
