/*
 * A question as returned by the API, with its answer text and received time.
 */
using System;
namespace FenviLix.Mobile.Models.Api
{
    public class QuestionResponse
    {
        public int Id { get; set; }
        public string SenderQuestion { get; set; }
        public string Response { get; set; }
        public DateTime DateTimeReceived { get; set; }
    }
}
