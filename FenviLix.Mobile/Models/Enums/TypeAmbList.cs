/*
 * Three Amb list kinds, fundamentals, elementals and elementals grouped, valued 0 to 2.
 */
namespace FenviLix.Mobile.Models.Enums
{
    public enum TypeAmbList
    {
        Fundamentals, Elementals, ElementalsGrouped
    }
}
