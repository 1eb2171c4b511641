/*
 * Payload with a user's pool details and contact data. Nullable numbers let capacity, construction
 * year and drain pump stay unset. The equipment flags are plain booleans that default to false
 * when not assigned.
 */
namespace FenviLix.Mobile.Models.Api
{
    public class PremiumProfileRequest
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
}
