/*
 * Weather alarm kinds numbered 1 to 7, so zero matches none of them.
 */
namespace FenviLix.Mobile.Models.Enums
{
    public enum WeatherAlarmType
    {
        Rain = 1,
        RainHeavy = 2,
        Heat = 3,
        Cold = 4,
        ColdHeavy = 5,
        Winds = 6,
        WindsHeavy = 7,
    }
}
