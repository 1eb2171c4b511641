/*
 * Generic helpers that find, add and remove a routing effect of a given type on an element.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace FenviLix.Mobile.Helpers
{
    public static class ElementExtensions
    {
        /// <summary>
        /// The type test also matches subclasses of T. Returns the first match, or null if none
        /// matches.
        /// </summary>
        public static T GetEffect<T>(this Element element)
            where T : RoutingEffect => element.Effects.FirstOrDefault(e => e is T) as T;

        public static bool AddEffect<T>(this Element element)
            where T : RoutingEffect
        {
            if (element.GetEffect<T>() != null)
                return false;

            // Uses the parameterless constructor, so a T without one throws here at runtime.
            element.Effects.Add(Activator.CreateInstance<T>());
            return true;
        }

        public static bool RemoveEffect<T>(this Element element)
            where T : RoutingEffect
        {
            var effect = element.GetEffect<T>();
            // Returns false when nothing was removed, just as AddEffect returns false when nothing
            // was added.
            if (effect == null)
                return false;

            element.Effects.Remove(effect);
            return true;
        }
    }
}
