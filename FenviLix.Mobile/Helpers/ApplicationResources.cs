/*
 * Looks up a key in the running application's resource dictionary and returns the stored object,
 * which callers must cast.
 */
using System;
using Xamarin.Forms;
namespace FenviLix.Mobile.Helpers
{
    public static class ApplicationResources
    {
        public static object GetResource(string resourceKey)
        {
            if (Application.Current.Resources.TryGetValue(resourceKey, out var resource))
            {
                return resource;
            }
            else
            {
                // A missing key throws instead of returning null.
                throw new Exception($"Resource key {resourceKey} not found");
            }
        }
    }
}
