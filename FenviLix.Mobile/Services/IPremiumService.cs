/*
 * Reads, saves and updates the premium profile, and fetches and stores it by user id. It answers
 * profile questions: whether a mobile phone or drain pump is filled in, and what the pool capacity
 * is. It also decides whether to show the owners with old pool message and records the date of
 * that decision.
 */
using System.Threading.Tasks;
using FenviLix.Mobile.Models;

namespace FenviLix.Mobile.Services
{
    public interface IPremiumService
    {
        Task<PremiumProfile> GetLocalPremiumProfile();
        Task SavePremiumProfileUserDataAsync(PremiumProfile premiumProfile);
        Task UpdatePremiumProfileUserDataAsync(PremiumProfile premiumProfile);
        Task GetAndSavePremiumProfile(string userId);
        Task<bool> HasMobilePhonePremiumProfileAsync();
        Task UpdateMobilePhone(string mobilePhone);
        Task<double> GetPoolCapacity();
        Task<bool> HasPremiumDrainPumpFilledOut();
        Task<bool> ShowOwnersWithOldPoolMessage();
        Task UpdateOwnerWithOldPoolLastDateDecision();
    }
}
