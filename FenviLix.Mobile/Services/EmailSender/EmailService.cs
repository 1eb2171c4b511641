/*
 * Builds contact and request emails and posts them through the request service. The form fields,
 * or the stored user's name and email, become an HTML list. That list goes into a JSON request
 * template, which is parsed and sent. The public methods differ only in the subject text and in
 * which fields they include. Each one HTML-encodes the values, formats the template with
 * recipient, subject, sender and content, JSON-escapes the content, and then hands the result to
 * SendEmail.
 */
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Helpers;
using FenviLix.Mobile.Services.Request;

namespace FenviLix.Mobile.Services.EmailSender
{
    public class EmailService : IEmailService
    {
        private readonly IRequestService _requestProvider;
        private readonly IDataBaseOperations _databaseService;
        
        public EmailService(IRequestService requestProvider, IDataBaseOperations databaseService)
        {
            _requestProvider = requestProvider;
            _databaseService = databaseService;
        }

        public async Task RequestProduct(string username, string email, string mobilePhone, string question)
        {
            // Each value is HTML-encoded so characters such as < or & typed by the user show as
            // plain text in the email instead of becoming markup.
            var content = $"<ul><li>Nombre: {WebUtility.HtmlEncode(username)}</li>" +
                          $"<li>Email: {WebUtility.HtmlEncode(email)}</li>" +
                          $"<li>Número de contacto: {WebUtility.HtmlEncode(mobilePhone)}</li>" +
                          $"<li>Consulta: {WebUtility.HtmlEncode(question)}</li>";

            // The template takes four arguments in this order: recipient, subject, sender, and the
            // JSON-escaped HTML list. Swapping them changes which slot of the request each value
            // fills.
            var body = string.Format(Constants.SendGridSettings.SendRequestBody,
                Constants.SendGridSettings.EmailTo,
                "Solicitud de Producto",
                Constants.SendGridSettings.EmailFrom,
                JsonEscape(content));

            await SendEmail(body);
        }

        public async Task RequestTechnicalHelp(string username, string email, string mobilePhone, string question)
        {

            var content = $"<ul><li>Nombre: {WebUtility.HtmlEncode(username)}</li>" +
                          $"<li>Email: {WebUtility.HtmlEncode(email)}</li>" +
                          $"<li>Número de contacto: {WebUtility.HtmlEncode(mobilePhone)}</li>" +
                          $"<li>Consulta: {WebUtility.HtmlEncode(question)}</li>";

            var body = string.Format(Constants.SendGridSettings.SendRequestBody,
                Constants.SendGridSettings.EmailTo,
                "Ayuda Técnica Personalizada",
                Constants.SendGridSettings.EmailFrom,
                JsonEscape(content));

            await SendEmail(body);
        }

        public async Task RequestQuestion(string question)
        {
            // Name and Email are read directly from the stored user, so a user record has to exist
            // before a question can be sent.
            var user = await _databaseService.GetUserAsync();

            var name = user.Name;
            var email = user.Email;

            var content = $"<ul><li>Nombre: {WebUtility.HtmlEncode(name)}</li>" +
                          $"<li>Email: {WebUtility.HtmlEncode(email)}</li>" +
                          $"<li>Consulta: {WebUtility.HtmlEncode(question)}</li>";

            var body = string.Format(Constants.SendGridSettings.SendRequestBody,
                Constants.SendGridSettings.EmailTo,
                "Consulta Tablón de ayuda",
                Constants.SendGridSettings.EmailFrom,
                JsonEscape(content));

            await SendEmail(body);
        }

        public async Task SendBudgetRequest()
        {
            // Only the user's name and email are sent; the subject line alone marks this as a
            // budget request.
            var user = await _databaseService.GetUserAsync();

            var name = user.Name;
            var email = user.Email;

            var content = $"<ul><li>Nombre: {WebUtility.HtmlEncode(name)}</li>" +
                          $"<li>Email: {WebUtility.HtmlEncode(email)}</li></ul>";

            var body = string.Format(Constants.SendGridSettings.SendRequestBody,
                Constants.SendGridSettings.EmailTo,
                "Solicita presupuesto de servicios para piscinas",
                Constants.SendGridSettings.EmailFrom,
                JsonEscape(content));

            await SendEmail(body);
        }


        /// <summary>
        /// Returns the inside of a JSON string literal. JsonConvert.ToString quotes and escapes the
        /// value, and the first and last characters, the quotes, are cut off. For example, say "hi"
        /// becomes "say \"hi\"" and then say \"hi\". Null is treated as an empty string, which
        /// gives "" and then nothing.
        /// </summary>
        private static string JsonEscape(string value)
        {
            var quoted = JsonConvert.ToString(value ?? string.Empty);
            return quoted.Substring(1, quoted.Length - 2);
        }

        /// <summary>
        /// Inner function to send an email
        /// </summary>
        /// <param name="content">Has all the info data</param>
        /// <returns></returns>
        private async Task SendEmail(string content)
        {
            // The formatted body is parsed into a JObject before posting, so a body that is not
            // valid JSON makes JObject.Parse throw here and nothing is sent.
            await _requestProvider.PostAsync<JObject, string>(Constants.SendGridSettings.SendEndpoint,
                JObject.Parse(content), Constants.SendGridSettings.ApiKey,
                Constants.SendGridSettings.BaseUrl);
        }
    }
}
