// Stands in for the company's back office (Constants.BaseUrl) and SendGrid's mail API
// (Constants.SendGridSettings.BaseUrl): builds the web application that serves both, with its
// own in-memory state, listening where --urls says. Tests host it in-process.
using System;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Backoffice
{
    public static class BackofficeServer
    {
        // camelCase out, names matched case-insensitively in, enums as names, nulls left out
        // (as the app's Newtonsoft settings do); dates ISO-8601.
        internal static readonly JsonSerializerOptions Json = CreateJsonOptions();

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o =>
            {
                o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
                o.SerializerOptions.Converters.Add(new JsonStringEnumConverter());
            });
            var app = builder.Build();
            var store = new Store();
            ApiRoutes.Map(app, store);
            StaffRoutes.Map(app, store);
            SendGridRoutes.Map(app, store);
            return app;
        }

        private static JsonSerializerOptions CreateJsonOptions()
        {
            var options = new JsonSerializerOptions(JsonSerializerDefaults.Web)
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                // accents, '+' and HTML written as they are (still valid JSON)
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            };
            options.Converters.Add(new JsonStringEnumConverter());
            return options;
        }

        // The request body as T, or null when it is missing or not valid JSON for T.
        internal static async Task<T> Read<T>(HttpRequest request)
        {
            try
            {
                return await JsonSerializer.DeserializeAsync<T>(request.Body, Json);
            }
            catch (JsonException)
            {
                return default;
            }
        }

        // A JSON answer; null is written as the JSON literal null (Results.Json writes nothing).
        internal static IResult Ok(object value)
        {
            if (value == null)
                return Results.Text("null", "application/json; charset=utf-8", Encoding.UTF8, StatusCodes.Status200OK);
            return Results.Json(value, Json);
        }

        // 400 and 404 answer a short plain text: on 400 the app shows it as is.
        internal static IResult Text(int status, string text)
        {
            return Results.Text(text, "text/plain; charset=utf-8", Encoding.UTF8, status);
        }

        internal static IResult BadRequest(string text)
        {
            return Text(StatusCodes.Status400BadRequest, text);
        }

        internal static IResult NotFound(string text)
        {
            return Text(StatusCodes.Status404NotFound, text);
        }

        // The last segment of a catch-all route value (a name or province may hold a '/').
        internal static string LastSegment(string rest)
        {
            rest = rest ?? string.Empty;
            return rest.Substring(rest.LastIndexOf('/') + 1);
        }

        internal static DateOnly Tomorrow()
        {
            return DateOnly.FromDateTime(DateTime.Now).AddDays(1);
        }
    }
}
