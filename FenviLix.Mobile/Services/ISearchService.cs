/*
 * Filters a given list of questions by a keyword and returns matching search items.
 */
using FenviLix.Mobile.Models;
using System.Collections.Generic;

namespace FenviLix.Mobile.Services
{
    public interface ISearchService
    {
        List<SingleSearchItem> GetQuestionsFilered(string keywordSearch, List<Question> questionsOrigin);
    }
}
