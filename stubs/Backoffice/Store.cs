// Stands in for the company back office's database (and SendGrid's record of sent mail):
// the state the routes keep, in memory, one instance per server, guarded by one lock.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Backoffice
{
    public enum WeatherAlarmType
    {
        Rain = 1,
        RainHeavy = 2,
        Heat = 3,
        Cold = 4,
        ColdHeavy = 5,
        Winds = 6,
        WindsHeavy = 7,
    }

    public class User
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public bool IsActive { get; set; } = true;
        public bool NewsletterAccepted { get; set; }
        public bool ReviewedApp { get; set; }
        public bool SharedApp { get; set; }
    }

    // UserRequest / UserResponse on the wire: id is a numeric string.
    public class UserDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public bool IsActive { get; set; }
        public bool IsPremium { get; set; }
        public bool NewsletterAccepted { get; set; }
        public bool ReviewedApp { get; set; }
        public bool SharedApp { get; set; }
    }

    // PremiumProfileRequest, stored as sent and answered by GetPremiumProfileByUserId.
    public class PremiumProfile
    {
        public int UserId { get; set; }
        public double? Capacity { get; set; }
        public string Location { get; set; }
        public int? ConstructionYear { get; set; }
        public bool SalineChlorinator { get; set; }
        public bool ThermalBlanket { get; set; }
        public bool WinterCover { get; set; }
        public bool PhDispenser { get; set; }
        public bool HeatPump { get; set; }
        public string ProvinceInstallation { get; set; }
        public string PostalCode { get; set; }
        public string MobilePhone { get; set; }
        public double? DrainPump { get; set; }
        public string Country { get; set; }
    }

    public class Question
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string SenderQuestion { get; set; }
        // Written even when null, so the staff list shows which questions await an answer.
        [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
        public string Response { get; set; }
        public DateTime DateTimeReceived { get; set; }
    }

    public class Notification
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTime SendTime { get; set; }
    }

    public class WeatherAlarm
    {
        public int Id { get; set; }
        public WeatherAlarmType? WeatherAlarmType { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public string Province { get; set; }
        public DateOnly ForDate { get; set; }
    }

    // A plan granted by staff; PlanType is 1 (help board) or 2 (scheduled attendance).
    public class Plan
    {
        public int UserId { get; set; }
        public int PlanType { get; set; }
        public DateTimeOffset? InitialDate { get; set; }
        public DateTimeOffset? EndDate { get; set; }
    }

    // PlanInfoResponse: id is the plan type.
    public class PlanInfo
    {
        public int Id { get; set; }
        public DateTimeOffset? InitialDate { get; set; }
        public DateTimeOffset? EndDate { get; set; }
        public bool IsActive { get; set; }
    }

    public class Registration
    {
        public string RegistrationId { get; set; }
        public string Platform { get; set; }
        public string Handle { get; set; }
        public string[] Tags { get; set; }
        public string Province { get; set; }
    }

    public class BudgetRequest
    {
        public int Id { get; set; }
        public JsonElement Body { get; set; }
        public DateTimeOffset ReceivedAt { get; set; }
    }

    public class Mail
    {
        public int Id { get; set; }
        public string To { get; set; }
        public string From { get; set; }
        public string Subject { get; set; }
        public string Html { get; set; }
        public DateTimeOffset ReceivedAt { get; set; }
    }

    public class Store
    {
        public readonly object Gate = new object();
        public readonly List<User> Users = new List<User>();
        public readonly Dictionary<int, PremiumProfile> Profiles = new Dictionary<int, PremiumProfile>();
        public readonly List<Question> Questions = new List<Question>();
        public readonly List<Notification> Notifications = new List<Notification>();
        public readonly Dictionary<string, WeatherAlarm> Alarms = new Dictionary<string, WeatherAlarm>(StringComparer.OrdinalIgnoreCase);
        public readonly List<Plan> Plans = new List<Plan>();
        public readonly Dictionary<string, Registration> Registrations = new Dictionary<string, Registration>();
        public readonly List<BudgetRequest> BudgetRequests = new List<BudgetRequest>();
        public readonly List<Mail> Outbox = new List<Mail>();
        public int NextAlarmId = 1;
        public int NextNotificationId = 1;

        public User FindUser(string email)
        {
            return Users.Find(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        public User FindUser(int id)
        {
            return Users.Find(u => u.Id == id);
        }

        public UserDto ToDto(User u)
        {
            return new UserDto
            {
                Id = u.Id.ToString(),
                Name = u.Name,
                Email = u.Email,
                IsActive = u.IsActive,
                IsPremium = Profiles.ContainsKey(u.Id),
                NewsletterAccepted = u.NewsletterAccepted,
                ReviewedApp = u.ReviewedApp,
                SharedApp = u.SharedApp,
            };
        }

        // The user's plan of that type: an active grant if any (the latest ending), else the
        // latest grant, else an inactive plan with no dates.
        public PlanInfo PlanOf(int userId, int planType)
        {
            var now = DateTimeOffset.UtcNow;
            PlanInfo best = null;
            foreach (var p in Plans)
            {
                if (p.UserId != userId || p.PlanType != planType)
                    continue;
                var info = new PlanInfo
                {
                    Id = planType,
                    InitialDate = p.InitialDate,
                    EndDate = p.EndDate,
                    IsActive = (p.InitialDate == null || p.InitialDate <= now) && (p.EndDate == null || p.EndDate > now),
                };
                if (best == null || (info.IsActive && !best.IsActive)
                    || (info.IsActive == best.IsActive && (info.EndDate ?? DateTimeOffset.MaxValue) >= (best.EndDate ?? DateTimeOffset.MaxValue)))
                    best = info;
            }
            return best ?? new PlanInfo { Id = planType, IsActive = false };
        }
    }
}
