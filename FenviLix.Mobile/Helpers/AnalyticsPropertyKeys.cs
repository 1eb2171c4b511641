/*
 * Names analytics properties that describe a pool. Each constant's value is its own identifier
 * text, produced by nameof, so renaming a constant also changes the key string it yields.
 */
namespace FenviLix.Mobile.Helpers
{
    public class AnalyticsPropertyKeys
    {
        /// <summary>
        /// For example, this value is the text POOL_CAPACITY.
        /// </summary>
        public const string POOL_CAPACITY = nameof(POOL_CAPACITY);
        public const string POOL_PROVINCE = nameof(POOL_PROVINCE);
        public const string POOL_COUNTRY = nameof(POOL_COUNTRY);
        public const string POOL_HEAT_PUMP = nameof(POOL_HEAT_PUMP);
        public const string POOL_PH_DISPENSER = nameof(POOL_PH_DISPENSER);
        public const string POOL_WINTER_COVER = nameof(POOL_WINTER_COVER);
        public const string POOL_THERMAL_BLANKET = nameof(POOL_THERMAL_BLANKET);
        public const string POOL_SALINE_CHLORINATOR = nameof(POOL_SALINE_CHLORINATOR);
        public const string POOL_DRAIN_PUMP = nameof(POOL_DRAIN_PUMP);
        public const string POOL_CONSTRUCTION_YEAR = nameof(POOL_CONSTRUCTION_YEAR);
        public const string POOL_INDOOR_OR_OUTDOOR = nameof(POOL_INDOOR_OR_OUTDOOR);
    }
}
