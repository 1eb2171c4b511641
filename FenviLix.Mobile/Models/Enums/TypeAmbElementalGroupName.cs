/*
 * The three groups used to filter elemental Amb records, numbered from zero.
 */
namespace FenviLix.Mobile.Models.Enums
{
    public enum TypeAmbElementalGroupName
    {
        OtherOperations,
        DistributionPanel,
        HandlingKeys
    }
}
