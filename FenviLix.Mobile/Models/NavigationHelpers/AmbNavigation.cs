/*
 * Navigation parameter pairing an Amb instance with a step index.
 */
namespace FenviLix.Mobile.Models.NavigationHelpers
{
    public class AmbNavigation
    {
        public Amb Amb { get; set; }
        public int IndexStep { get; set; }
    }
}
