/*
 * Generic GET, POST and PUT helpers by URI that return a typed result. Each takes an optional
 * token, and the two-type PostAsync also takes an optional base URI. The one-type Post and Put
 * send and return the same type.
 */
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Request
{
    public interface IRequestService
    {
        Task<TResult> GetAsync<TResult>(string uri, string token = "");
        Task<TResult> PostAsync<TResult>(string uri, TResult data, string token = "");
        Task<TResult> PostAsync<TRequest,TResult>(string uri, TRequest data, string token= "", string baseUri = "");

        Task<TResult> PutAsync<TResult>(string uri, TResult data, string token = "");
        Task<TResult> PutAsync<TRequest, TResult>(string uri, TRequest data, string token = "");
    }
}
