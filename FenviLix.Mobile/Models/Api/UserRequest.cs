/*
 * User data sent to the API. The id is a string here, and the three booleans default to false.
 */
namespace FenviLix.Mobile.Models.Api
{
    public class UserRequest
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public bool NewsletterAccepted { get; set; }
        public bool ReviewedApp { get; set; }
        public bool SharedApp { get; set; }
    }
}
