using SQLite;

namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Pool profile of a member, stored as a single local row and also read straight from the
    /// server reply. Unlike PremiumProfileRequest its numbers are not nullable.
    /// </summary>
    public class PremiumProfile
    {
        [PrimaryKey]
        public int UserId { get; set; }
        public double Capacity { get; set; }
        public int ConstructionYear { get; set; }
        public string Location { get; set; }
        public bool SalineChlorinator { get; set; }
        public bool ThermalBlanket { get; set; }
        public bool WinterCover { get; set; }
        public bool PhDispenser { get; set; }
        public bool HeatPump { get; set; }
        public string ProvinceInstallation { get; set; }
        public string PostalCode { get; set; }
        public string MobilePhone { get; set; }
        public double DrainPump { get; set; }
        public string Country { get; set; }
    }
}
