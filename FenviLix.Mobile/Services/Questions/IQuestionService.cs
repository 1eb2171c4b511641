/*
 * Creates a question from the user's text and gets the list of questions.
 */
using FenviLix.Mobile.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Questions
{
    public interface IQuestionService
    {
        Task CreateQuestionAsync(string userQuestion);
        Task<List<Question>> GetQuestionsAsync();
    }
}
