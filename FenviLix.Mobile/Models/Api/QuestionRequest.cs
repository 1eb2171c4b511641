/*
 * Payload pairing a question's text with the sending user's numeric id.
 */
namespace FenviLix.Mobile.Models.Api
{
    public class QuestionRequest
    {
        public string SenderQuestion { get; set; }
        public int UserId { get; set; }
    }
}
