/*
 * Message names for in-app messaging. Each value is the constant's own identifier text.
 */
namespace FenviLix.Mobile.Helpers
{
    public class MessengerKeys
    {
        public const string PoolCapacityCalculated = nameof(PoolCapacityCalculated);
        public const string MobilePhone = nameof(MobilePhone);
    }
}
