using System;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Help board question, built from a QuestionResponse: Title is the question, Content the
    /// answer.
    /// </summary>
    public class Question
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime DateTime { get; set; }
        public bool IsOutstanding { get; set; }
    }
}
