/*
 * Filters questions whose title or content contains a keyword, ignoring case, and maps each match
 * to a search item with a bolded title and plain-text summary.
 */
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Utils;
using System.Collections.Generic;
using System.Linq;

namespace FenviLix.Mobile.Services
{
    public class SearchService : ISearchService
    {
        public List<SingleSearchItem> GetQuestionsFilered(string keywordSearch, List<Question> questionsOrigin)
        {
            return questionsOrigin.Where(m => (m.Title != null && m.Title.ToLower().Contains(keywordSearch.ToLower())) ||
            (m.Content != null && m.Content.ToLower().Contains(keywordSearch.ToLower())))
                .Select(x => new SingleSearchItem()
                {
                    ItemId = x.Id,
                    Title = x.Title,
                    HtmlTitle = keywordSearch == string.Empty ? x.Title?.ToLower() : x.Title?.ToLower().Replace(keywordSearch.ToLower(), "<b>" + keywordSearch.ToLower() + "</b>"),
                    Summary = ConverterUtil.StripHTML(x.Content)
                }).ToList();
        }
    }
}
