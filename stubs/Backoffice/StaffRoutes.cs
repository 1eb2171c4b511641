// Stands in for the company staff's back-office tools (under /backoffice/): what staff do so
// that the app has data — answer a question, post a notification, set tomorrow's weather alarm
// for a province, grant a plan (bought on the web shop) — and look at what arrived.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static Backoffice.BackofficeServer;

namespace Backoffice
{
    public static class StaffRoutes
    {
        public static void Map(WebApplication app, Store s)
        {
            app.MapGet("/backoffice/users", () =>
            {
                lock (s.Gate) return Ok(s.Users.Select(s.ToDto).ToList());
            });

            app.MapGet("/backoffice/questions", () =>
            {
                lock (s.Gate) return Ok(s.Questions.ToList());
            });

            // {"response":"<p>…</p>"}
            app.MapPost("/backoffice/questions/{id}/answer", async (string id, HttpRequest request) =>
            {
                var answer = await Read<Question>(request);
                if (answer == null || string.IsNullOrWhiteSpace(answer.Response))
                    return BadRequest("La respuesta no puede estar vacía.");
                lock (s.Gate)
                {
                    var question = s.Questions.Find(q => q.Id.ToString() == id);
                    if (question == null)
                        return NotFound("Consulta no encontrada.");
                    question.Response = answer.Response;
                    return Ok(question);
                }
            });

            // {"title":"…","body":"…"}: a new notification, sent now.
            app.MapPost("/backoffice/notifications", async (HttpRequest request) =>
            {
                var notification = await Read<Notification>(request);
                if (notification == null || string.IsNullOrWhiteSpace(notification.Title))
                    return BadRequest("El título es obligatorio.");
                lock (s.Gate)
                {
                    notification.Id = (s.NextNotificationId++).ToString();
                    notification.SendTime = DateTime.UtcNow;
                    s.Notifications.Add(notification);
                    return Ok(notification);
                }
            });

            // {"weatherAlarmType":"Rain"}: tomorrow's alarm for the province, with a new id.
            app.MapPut("/backoffice/weather/{**province}", async (string province, HttpRequest request) =>
            {
                var alarm = await Read<WeatherAlarm>(request);
                if (alarm == null || alarm.WeatherAlarmType == null || !Enum.IsDefined(alarm.WeatherAlarmType.Value))
                    return BadRequest("Tipo de alarma no válido.");
                if (string.IsNullOrWhiteSpace(province))
                    return BadRequest("La provincia es obligatoria.");
                lock (s.Gate)
                {
                    alarm.Id = s.NextAlarmId++;
                    alarm.CreatedDate = DateTimeOffset.UtcNow;
                    alarm.Province = province;
                    alarm.ForDate = Tomorrow();
                    s.Alarms[province] = alarm;
                    return Ok(alarm);
                }
            });

            // {"userId":1,"planType":1|2,"initialDate"?,"endDate"?}: from now, for a year unless
            // dates are given. 1 is the help board, 2 scheduled attendance.
            app.MapPost("/backoffice/plans", async (HttpRequest request) =>
            {
                var plan = await Read<Plan>(request);
                if (plan == null || (plan.PlanType != 1 && plan.PlanType != 2))
                    return BadRequest("Tipo de plan no válido (1 tablón de ayuda, 2 asistencia programada).");
                lock (s.Gate)
                {
                    if (s.FindUser(plan.UserId) == null)
                        return NotFound("Usuario no encontrado.");
                    plan.InitialDate = plan.InitialDate ?? DateTimeOffset.UtcNow;
                    plan.EndDate = plan.EndDate ?? plan.InitialDate.Value.AddYears(1);
                    s.Plans.Add(plan);
                    return Ok(s.PlanOf(plan.UserId, plan.PlanType));
                }
            });

            app.MapGet("/backoffice/mail", () =>
            {
                lock (s.Gate) return Ok(s.Outbox.ToList());
            });

            app.MapGet("/backoffice/budget-requests", () =>
            {
                lock (s.Gate) return Ok(s.BudgetRequests.ToList());
            });

            app.MapGet("/backoffice/registrations", () =>
            {
                lock (s.Gate) return Ok(s.Registrations.Values.ToList());
            });
        }
    }
}
