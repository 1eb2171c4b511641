/*
 * Mirrors UserRequest's fields and adds IsActive and IsPremium flags. Its Id is a string, unlike
 * the int UserId in the other requests.
 */
namespace FenviLix.Mobile.Models.Api
{
    public class UserResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public bool IsActive { get; set; }
        public bool IsPremium { get; set; }
        public bool NewsletterAccepted { get; set; }
        public bool ReviewedApp { get; set; }
        public bool SharedApp { get; set; }
    }
}
