// Stands in for the company's back office API (Constants.BaseUrl, /api/...): the routes the
// app calls (users, member profiles, questions, notifications, weather alarms, plans, push
// registrations, budget requests), answered from the in-memory Store. Routes match
// case-insensitively; path segments arrive URL-decoded ('+' stays '+').
using System;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static Backoffice.BackofficeServer;

namespace Backoffice
{
    public static class ApiRoutes
    {
        public static void Map(WebApplication app, Store s)
        {
            // Users
            app.MapGet("/api/User/IsExistUser/{email}", (string email) =>
            {
                lock (s.Gate) return Ok(s.FindUser(email) != null);
            });

            app.MapPost("/api/user", async (HttpRequest request) =>
            {
                var dto = await Read<UserDto>(request);
                var invalid = Validate(dto);
                if (invalid != null)
                    return BadRequest(invalid);
                lock (s.Gate)
                {
                    if (s.FindUser(dto.Email) != null)
                        return BadRequest("Ya existe un usuario con ese email.");
                    var user = new User
                    {
                        Id = s.Users.Count == 0 ? 1 : s.Users.Max(u => u.Id) + 1,
                        Name = dto.Name,
                        Email = dto.Email,
                        NewsletterAccepted = dto.NewsletterAccepted,
                        ReviewedApp = dto.ReviewedApp,
                        SharedApp = dto.SharedApp,
                    };
                    s.Users.Add(user);
                    return Ok(s.ToDto(user));
                }
            });

            app.MapGet("/api/User/GetUserByEmail/{email}", (string email) =>
            {
                lock (s.Gate)
                {
                    var user = s.FindUser(email);
                    return user == null ? NotFound("Usuario no encontrado.") : Ok(s.ToDto(user));
                }
            });

            app.MapPost("/api/user/UpdateUser", async (HttpRequest request) =>
            {
                var dto = await Read<UserDto>(request);
                var invalid = Validate(dto);
                if (invalid != null)
                    return BadRequest(invalid);
                lock (s.Gate)
                {
                    var user = int.TryParse(dto.Id, out var id) ? s.FindUser(id) : null;
                    if (user == null)
                        return NotFound("Usuario no encontrado.");
                    var owner = s.FindUser(dto.Email);
                    if (owner != null && owner != user)
                        return BadRequest("Ya existe un usuario con ese email.");
                    user.Name = dto.Name;
                    user.Email = dto.Email;
                    user.NewsletterAccepted = dto.NewsletterAccepted;
                    user.ReviewedApp = dto.ReviewedApp;
                    user.SharedApp = dto.SharedApp;
                    return Ok(s.ToDto(user));
                }
            });

            // {name}/{email}: the e-mail alone decides (a choice); a catch-all so that an empty
            // name or one holding a '/' still reaches here.
            app.MapGet("/api/user/IsActiveUser/{**rest}", (string rest) =>
            {
                lock (s.Gate)
                {
                    var user = s.FindUser(LastSegment(rest));
                    return Ok(user != null && user.IsActive);
                }
            });

            // Member profiles
            app.MapPost("/api/PremiumProfile", async (HttpRequest request) => SaveProfile(s, await Read<PremiumProfile>(request)));
            app.MapPost("/api/PremiumProfile/UpdatePremiumProfile", async (HttpRequest request) => SaveProfile(s, await Read<PremiumProfile>(request)));

            app.MapGet("/api/PremiumProfile/GetPremiumProfileByUserId/{userId}", (string userId) =>
            {
                lock (s.Gate)
                {
                    if (int.TryParse(userId, out var id) && s.Profiles.TryGetValue(id, out var profile))
                        return Ok(profile);
                    return NotFound("Perfil no encontrado.");
                }
            });

            // Help board questions
            app.MapPost("/api/question/CreateQuestion", async (HttpRequest request) =>
            {
                var question = await Read<Question>(request);
                if (question == null || string.IsNullOrWhiteSpace(question.SenderQuestion))
                    return BadRequest("La consulta no puede estar vacía.");
                lock (s.Gate)
                {
                    if (s.FindUser(question.UserId) == null)
                        return BadRequest("El usuario no existe.");
                    question.Id = s.Questions.Count + 1;
                    question.Response = null;
                    question.DateTimeReceived = DateTime.UtcNow;
                    s.Questions.Add(question);
                    return Ok(question);
                }
            });

            // One list for everyone, answered questions only, newest first.
            app.MapGet("/api/question", () =>
            {
                lock (s.Gate)
                {
                    return Ok(s.Questions.Where(q => q.Response != null)
                        .OrderByDescending(q => q.DateTimeReceived)
                        .Select(q => new { q.Id, q.SenderQuestion, q.Response, q.DateTimeReceived })
                        .ToList());
                }
            });

            // Notifications: newest first; GetMostRecent keeps the 20 newest (a choice).
            app.MapGet("/api/notification/GetMostRecent", () =>
            {
                lock (s.Gate) return Ok(s.Notifications.OrderByDescending(n => n.SendTime).Take(20).ToList());
            });

            app.MapGet("/api/notification/{id}/{platform}", (string id, string platform) =>
            {
                lock (s.Gate)
                {
                    var notification = s.Notifications.Find(n => n.Id == id);
                    return notification == null ? NotFound("Notificación no encontrada.") : Ok(notification);
                }
            });

            // Tomorrow's alarm for the province, or null (200) when there is none.
            app.MapGet("/api/WeatherNotifications/GetAlarmForTomorrow/{**province}", (string province) =>
            {
                lock (s.Gate)
                {
                    if (s.Alarms.TryGetValue(province ?? string.Empty, out var alarm) && alarm.ForDate == Tomorrow())
                        return Ok(alarm);
                    return Ok(null);
                }
            });

            // Plans: granted by staff only (they are bought on the web shop).
            app.MapGet("/api/Suscription/GetHelpBoardSuscriptionPlan/{userId}", (string userId) =>
            {
                lock (s.Gate) return Ok(s.PlanOf(ParseId(userId), 1));
            });

            app.MapGet("/api/Suscription/GetScheduleAttendancePlan/{userId}", (string userId) =>
            {
                lock (s.Gate) return Ok(s.PlanOf(ParseId(userId), 2));
            });

            app.MapGet("/api/Suscription/GetActivePlans/{userId}", (string userId) =>
            {
                lock (s.Gate)
                {
                    var id = ParseId(userId);
                    return Ok(new[] { s.PlanOf(id, 1), s.PlanOf(id, 2) }.Where(p => p.IsActive).ToList());
                }
            });

            // Push registrations (the company's notification hub front)
            app.MapPost("/api/PushNotifications/GetRegistrationId/{handle}", (string handle) =>
            {
                lock (s.Gate)
                {
                    var registration = s.Registrations.Values.FirstOrDefault(r => r.Handle == handle);
                    if (registration == null)
                    {
                        registration = new Registration { RegistrationId = Guid.NewGuid().ToString(), Handle = handle };
                        s.Registrations.Add(registration.RegistrationId, registration);
                    }
                    return Ok(registration.RegistrationId);
                }
            });

            app.MapPost("/api/PushNotifications/CreateOrUpdateRegistrationId/{registrationId}", async (string registrationId, HttpRequest request) =>
                SaveRegistration(s, registrationId, null, await Read<Registration>(request)));

            app.MapPost("/api/PushNotifications/UpdateRegistrationWithTag/{registrationId}/{**province}", async (string registrationId, string province, HttpRequest request) =>
                SaveRegistration(s, registrationId, province ?? string.Empty, await Read<Registration>(request)));

            app.MapPost("/api/PushNotifications/Unregister/{registrationId}", (string registrationId) =>
            {
                lock (s.Gate) return Ok(s.Registrations.Remove(registrationId));
            });

            // Budget requests: stored as sent, answered with the same body.
            app.MapPost("/api/budgetRequest", async (HttpRequest request) =>
            {
                var body = await Read<JsonElement?>(request);
                if (body == null || body.Value.ValueKind != JsonValueKind.Object)
                    return BadRequest("Solicitud de presupuesto no válida.");
                lock (s.Gate)
                {
                    s.BudgetRequests.Add(new BudgetRequest { Id = s.BudgetRequests.Count + 1, Body = body.Value, ReceivedAt = DateTimeOffset.UtcNow });
                    return Ok(body.Value);
                }
            });
        }

        private static string Validate(UserDto dto)
        {
            if (dto == null)
                return "Datos de usuario no válidos.";
            if (string.IsNullOrWhiteSpace(dto.Name))
                return "El nombre es obligatorio.";
            if (string.IsNullOrWhiteSpace(dto.Email) || !dto.Email.Contains('@'))
                return "El email no es válido.";
            return null;
        }

        private static int ParseId(string userId)
        {
            return int.TryParse(userId, out var id) ? id : 0;
        }

        // Add and update are both an upsert by userId; the user must exist.
        private static IResult SaveProfile(Store s, PremiumProfile profile)
        {
            if (profile == null)
                return BadRequest("Datos del perfil no válidos.");
            lock (s.Gate)
            {
                if (s.FindUser(profile.UserId) == null)
                    return BadRequest("El usuario no existe.");
                s.Profiles[profile.UserId] = profile;
                return Ok(profile);
            }
        }

        // Create or update the registration; a province adds its tag.
        private static IResult SaveRegistration(Store s, string registrationId, string province, Registration body)
        {
            if (body == null)
                return BadRequest("Registro no válido.");
            lock (s.Gate)
            {
                if (!s.Registrations.TryGetValue(registrationId, out var registration))
                {
                    registration = new Registration { RegistrationId = registrationId };
                    s.Registrations.Add(registrationId, registration);
                }
                registration.Platform = body.Platform;
                registration.Handle = body.Handle ?? registration.Handle;
                registration.Tags = body.Tags ?? new string[0];
                if (!string.IsNullOrEmpty(province))
                {
                    registration.Province = province;
                    registration.Tags = registration.Tags.Append(province).Distinct().ToArray();
                }
                return Ok(true);
            }
        }
    }
}
