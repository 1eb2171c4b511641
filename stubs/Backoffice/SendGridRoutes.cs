// Stands in for SendGrid's v3 mail send (Constants.SendGridSettings.BaseUrl + /v3/mail/send):
// the mail is kept in the Store's outbox (read by staff at GET /backoffice/mail), not sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static Backoffice.BackofficeServer;

namespace Backoffice
{
    public static class SendGridRoutes
    {
        public static void Map(WebApplication app, Store s)
        {
            app.MapPost("/v3/mail/send", async (HttpRequest request) =>
            {
                string authorization = request.Headers.Authorization;
                // Any Bearer value that is not blank passes here, whereas SendGrid checks the key
                // itself and answers 401 for one it does not recognise.
                if (authorization == null || !authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                    || authorization.Substring(7).Trim().Length == 0)
                    return Text(StatusCodes.Status401Unauthorized, "Falta la clave de la API.");

                var body = await Read<JsonNode>(request);
                List<string> to = null;
                string from = null, subject = null, html = null;
                try
                {
                    var personalization = body?["personalizations"]?[0];
                    // Only the first personalization's recipients are kept, whereas SendGrid sends
                    // the message once for each personalization in the array.
                    to = personalization?["to"]?.AsArray().Select(t => (string)t?["email"]).Where(e => e != null).ToList();
                    from = (string)body?["from"]?["email"];
                    var content = body?["content"]?.AsArray();
                    html = (string)(content?.FirstOrDefault(c => (string)c?["type"] == "text/html") ?? content?.FirstOrDefault())?["value"];
                    subject = (string)personalization?["subject"] ?? (string)body?["subject"];
                }
                catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentOutOfRangeException)
                {
                    // a field of the wrong JSON kind
                }
                if (to == null || to.Count == 0 || from == null || html == null)
                    return BadRequest("Correo no válido: faltan destinatario, remitente o contenido.");

                lock (s.Gate)
                {
                    s.Outbox.Add(new Mail
                    {
                        Id = s.Outbox.Count + 1,
                        To = string.Join(", ", to),
                        From = from,
                        Subject = subject,
                        Html = html,
                        ReceivedAt = DateTimeOffset.UtcNow,
                    });
                }
                // SendGrid answers 202 Accepted with an empty body.
                return Results.StatusCode(StatusCodes.Status202Accepted);
            });
        }
    }
}
