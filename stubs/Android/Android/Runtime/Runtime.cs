// Stand-in for Android.Runtime.GeneratedEnumAttribute and ResourceIdManager (Mono.Android). Resource ids here
// are the constants of the app's Resource class, so there are no library ids to update.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
