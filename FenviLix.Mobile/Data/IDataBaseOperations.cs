/*
 * Declares the local data store: save, get, update and clear operations for settings, the user,
 * countries, provinces, attention plans, water analysis constants, the premium profile, Amb
 * records and notifications. It also sets up the database and exports it. Every member except
 * ExportLocalDatabase returns a Task, so callers await them. Some saves return a Task<int>, while
 * others return only a Task.
 */
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Data
{
    public interface IDataBaseOperations
    {
        Task Initialize();
        void ExportLocalDatabase();
        Task SaveLocalSettingAsync(LocalSettings localSettings);
        Task<LocalSettings> GetLocalSettingsAsync();
        Task UpdateNewsletterLastDateDecision();
        Task UpdateReviewAppLastDateDecision();
        Task UpdateOwnerWithOldPoolLastDateDecision();
        Task CleanSettingRegisterDates();
        Task<int> SaveOrUpdateUserAsync(User user);
        Task<User> GetUserAsync();
        Task ClearUserAsync();
        Task<bool> ExistUserTable();
        Task<int> SaveCountryAsync(Country country);
        Task<List<Country>> GetCountriesAsync();
        Task<int> SaveProvinceAsync(Province province);
        Task<List<Province>> GetProvincesAsync();
        Task SaveAttentionPlanAsync(AttentionPlan attentionPlan);
        Task<List<AttentionPlan>> GetAttentionPlanAsync();
        Task<int> SaveWaterAnalysisConstantAsync(WaterAnalysisConstant waterAnalysisConstant);
        Task<List<WaterAnalysisConstant>> GetAllWaterAnalysisConstantAsync();
        /// <summary>
        /// Looks up one constant by its enum type; GetAllWaterAnalysisConstantAsync returns the
        /// whole list instead.
        /// </summary>
        Task<WaterAnalysisConstant> GetWaterAnalysisConstantByTypeAsync(TypeWaterAnalysisConstant typeWaterAnalysisConstant);
        Task<bool> HasPremiumDrainPumpFilledOut();
        Task<int> SavePremiumProfileAsync(PremiumProfile premiuimProfile);
        Task UpdateMobilePhonePremiumProfileAsync(string mobilePhone);
        Task<double> GetPoolCapacityPremiumProfile();
        Task<double> GetDrainPumpPremiumProfile();
        Task<PremiumProfile> GetPremiumProfileAsync();
        Task ClearPremiumProfileAsync();
        Task<int> UpdatePremiumProfileAsync(PremiumProfile premiumProfile);
        Task SaveAmbAsync(Amb amb);
        Task<List<Amb>> GetFundamentalsAmbsAsync();
        /// <summary>
        /// Filters elemental Amb records by one of the three TypeAmbElementalGroupName groups.
        /// </summary>
        Task<List<Amb>> GetElementalsAmbsByTypeAsync(TypeAmbElementalGroupName typeAmbElementalGroupName);
        Task<Amb> GetAmbByProcedureId(int procedureId);
        Task SaveNotificationAsync(Notification notification);
        Task<List<Notification>> GetAllNotificationsAsync();
        /// <summary>
        /// Notifications are keyed by a string id here, while GetAmbByProcedureId takes an int.
        /// </summary>
        Task<Notification> GetNotificationsByIdAsync(string notificationId);
        Task RemoveNotification(Notification notification);
    }
}
