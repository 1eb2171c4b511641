/*
 * Sends email requests asynchronously: a bare question, technical help and product requests that
 * carry the user's name, email and phone, and a budget request that takes no arguments.
 */
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.EmailSender
{
    public interface IEmailService
    {
        Task RequestQuestion(string question);
        Task RequestTechnicalHelp(string username, string email, string mobilePhone, string question);
        Task RequestProduct(string username, string email, string mobilePhone, string question);
        Task SendBudgetRequest();

    }
}
