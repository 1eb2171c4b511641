/*
 * Sends a user's question to the backend and reads back the question board. CreateQuestionAsync
 * takes the user id from the locally stored user and posts it with the question text.
 * GetQuestionsAsync fetches the board's raw responses, maps each one into a Question and returns
 * them newest first.
 */
using FenviLix.Mobile.Data;
using static FenviLix.Mobile.Helpers.Constants;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Api;
using FenviLix.Mobile.Services.Request;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Questions
{
    public class QuestionService : IQuestionService
    {
        private readonly IRequestService _requestProvider;
        private readonly IDataBaseOperations _databaseService;

        public QuestionService(IRequestService requestProvider, IDataBaseOperations databaseService)
        {
            _requestProvider = requestProvider;
            _databaseService = databaseService;
        }

        public async Task CreateQuestionAsync(string userQuestion)
        {
            var user = await _databaseService.GetUserAsync();
            var question = new QuestionRequest()
            {
                SenderQuestion = userQuestion,
                UserId = user.UserId
            };
            string addQuestionUrl = string.Format(RequestProvider.CreateQuestionEndpoint);
            // This overload uses QuestionRequest as both the request and the response type, so the
            // reply is parsed as a QuestionRequest and then discarded.
            await _requestProvider.PostAsync(addQuestionUrl, question);
        }

        public async Task<List<Question>> GetQuestionsAsync()
        {
            var questionsOnBoard = new List<Question>();
            string url = string.Format(RequestProvider.GetQuestionsEndpoint);
            var questionsOnBoardApi = await _requestProvider.GetAsync<List<QuestionResponse>>(url);
            foreach (var question in questionsOnBoardApi)
            {
                questionsOnBoard.Add(new Question()
                {
                    Id = question.Id,
                    Title = question.SenderQuestion,
                    Content = question.Response,
                    DateTime = question.DateTimeReceived
                });
            }
            // Sorting by DateTime in descending order puts the most recently received question
            // first; for example, items received at 09:00 and 11:00 come back as 11:00, then
            // 09:00.
            return questionsOnBoard.OrderByDescending(x => x.DateTime).ToList();
        }
    }
}
