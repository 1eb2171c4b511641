/*
 * Stores the app's settings, user, premium profile, reference lists, maintenance guides, care
 * plans and notifications in SQLite. The lazily created initialization task creates the tables,
 * inserts the settings row and fills each empty reference table from an embedded JSON seed inside
 * one transaction. Every public member awaits that task before touching a table, either directly
 * or through a getter that does. Parents with child lists are saved by helpers that rewrite the
 * children with the parent's id and a zero-based Order, and are read back one child query per
 * parent. User and profile saves delete rows of other users, so at most one of each is left.
 */
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Enums;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Data
{
    /// <summary>
    /// Local SQLite store, one connection to a file in the app's personal folder. Initialize runs
    /// once and every other member awaits it first, so no query reaches a table before it exists.
    /// Child lists (Amb.Steps, AttentionPlan.Features) are kept in their own tables, ordered by
    /// Order, and loaded by hand.
    /// </summary>
    public class BrireNiaDatabase : IDataBaseOperations
    {
        /// <summary>
        /// The same name gives the on-disk path and the name handed to the export.
        /// </summary>
        private const string DbFileName = "BrireNia.db3";
        private const string SeedResourceName = "FenviLix.Mobile.Data.Seed.json";
        /// <summary>
        /// The key of the only settings row; it is created during initialization so the settings
        /// getters find a row.
        /// </summary>
        private const int LocalSettingsId = 1;

        private readonly IFileHelper _fileHelper;
        private readonly string _dbPath;
        private readonly SQLiteAsyncConnection _database;
        /// <summary>
        /// A failed initialization leaves a faulted task in the Lazy, so every later Initialize
        /// call rethrows the same error.
        /// </summary>
        private readonly Lazy<Task> _initialize;

        public BrireNiaDatabase(IFileHelper fileHelper)
        {
            _fileHelper = fileHelper;
            _dbPath = fileHelper.GetLocalFilePath(DbFileName);
            _database = new SQLiteAsyncConnection(_dbPath);
            _initialize = new Lazy<Task>(CreateTablesAndSeedAsync);
        }

        /// <summary>
        /// Returns the same task on every call.
        /// </summary>
        public Task Initialize() => _initialize.Value;

        private async Task CreateTablesAndSeedAsync()
        {
            // Creates only the tables that do not exist yet; existing tables keep their rows.
            await _database.CreateTablesAsync(CreateFlags.None,
                typeof(LocalSettings), typeof(User), typeof(Country), typeof(Province),
                typeof(AttentionPlan), typeof(AttentionPlanFeature), typeof(WaterAnalysisConstant),
                typeof(PremiumProfile), typeof(Amb), typeof(Step), typeof(Notification));

            if (await _database.FindAsync<LocalSettings>(LocalSettingsId) == null)
            {
                await _database.InsertAsync(new LocalSettings { Id = LocalSettingsId });
            }

            // Each reference set is loaded only while its table is empty, so a second start keeps
            // what the first stored.
            SeedData seed = ReadSeed();
            // Runs as one transaction: an exception in any step rolls back every seed insert, so
            // no table is left half filled.
            await _database.RunInTransactionAsync(connection =>
            {
                // The false argument stops InsertAll from opening a nested transaction inside this
                // one.
                if (connection.Table<Country>().Count() == 0)
                    connection.InsertAll(seed.Countries, false);
                if (connection.Table<Province>().Count() == 0)
                    connection.InsertAll(seed.Provinces, false);
                if (connection.Table<WaterAnalysisConstant>().Count() == 0)
                    connection.InsertAll(seed.WaterAnalysisConstants, false);
                // Guides and plans go through the same helpers as later saves, so their steps and
                // features get the parent id and their Order.
                if (connection.Table<Amb>().Count() == 0)
                    seed.Ambs.ForEach(amb => SaveAmb(connection, amb));
                if (connection.Table<AttentionPlan>().Count() == 0)
                    seed.AttentionPlans.ForEach(plan => SaveAttentionPlan(connection, plan));
            });
        }

        private static SeedData ReadSeed()
        {
            // A missing resource gives a null stream, which StreamReader rejects, and that fails
            // initialization. The seed is read on every start, even when all tables are already
            // filled.
            using (Stream stream = typeof(BrireNiaDatabase).Assembly.GetManifestResourceStream(SeedResourceName))
            using (var reader = new StreamReader(stream))
            {
                return JsonConvert.DeserializeObject<SeedData>(reader.ReadToEnd());
            }
        }

        public void ExportLocalDatabase()
        {
            _fileHelper.ExportDatabase(_dbPath, DbFileName);
        }

        #region LocalSettings
        /// <summary>
        /// Insert-or-replace by Id: an object with an Id other than 1 adds a second row that
        /// GetLocalSettingsAsync never reads.
        /// </summary>
        public async Task SaveLocalSettingAsync(LocalSettings localSettings)
        {
            await Initialize();
            await _database.InsertOrReplaceAsync(localSettings);
        }

        public async Task<LocalSettings> GetLocalSettingsAsync()
        {
            await Initialize();
            return await _database.FindAsync<LocalSettings>(LocalSettingsId);
        }

        /// <summary>
        /// This and the next three methods follow the same pattern: read the row, change fields,
        /// then write the whole row back.
        /// </summary>
        public async Task UpdateNewsletterLastDateDecision()
        {
            LocalSettings localSettings = await GetLocalSettingsAsync();
            localSettings.LastDateNewsletterUserDecision = DateTimeOffset.Now;
            await SaveLocalSettingAsync(localSettings);
        }

        public async Task UpdateReviewAppLastDateDecision()
        {
            LocalSettings localSettings = await GetLocalSettingsAsync();
            localSettings.LastDateReviewAppDecision = DateTimeOffset.Now;
            await SaveLocalSettingAsync(localSettings);
        }

        public async Task UpdateOwnerWithOldPoolLastDateDecision()
        {
            LocalSettings localSettings = await GetLocalSettingsAsync();
            localSettings.LastOwnerWithOldPoolAppDecision = DateTimeOffset.Now;
            await SaveLocalSettingAsync(localSettings);
        }

        public async Task CleanSettingRegisterDates()
        {
            LocalSettings localSettings = await GetLocalSettingsAsync();
            localSettings.LastDateNewsletterUserDecision = null;
            localSettings.LastDateReviewAppDecision = null;
            localSettings.LastOwnerWithOldPoolAppDecision = null;
            // Besides the three dates, this also resets the stored weather notification id to 0.
            localSettings.LastWeatherNotificationId = 0;
            await SaveLocalSettingAsync(localSettings);
        }
        #endregion

        #region User
        /// <summary>
        /// Keeps a single user row: rows of any other user are deleted.
        /// </summary>
        public async Task<int> SaveOrUpdateUserAsync(User user)
        {
            await Initialize();
            // The delete and the replace run as separate statements. For example, with user 7
            // stored, saving user 9 deletes row 7 and inserts row 9, and saving 9 again replaces
            // it.
            await _database.Table<User>().DeleteAsync(x => x.UserId != user.UserId);
            return await _database.InsertOrReplaceAsync(user);
        }

        public async Task<User> GetUserAsync()
        {
            await Initialize();
            // There is no ordering; it relies on the save above leaving a single row.
            return await _database.Table<User>().FirstOrDefaultAsync();
        }

        public async Task ClearUserAsync()
        {
            await Initialize();
            await _database.DeleteAllAsync<User>();
        }

        public async Task<bool> ExistUserTable()
        {
            try
            {
                await Initialize();
                // Reads the column list of the table named User; an empty list means the table is
                // absent.
                var tableInfo = await _database.GetTableInfoAsync(nameof(User));
                return tableInfo.Count > 0;
            }
            catch (Exception)
            {
                // Any exception, including a failed initialization, is reported as a missing
                // table.
                return false;
            }
        }
        #endregion

        #region Countries and provinces
        public async Task<int> SaveCountryAsync(Country country)
        {
            await Initialize();
            // Id 0 means a new row, and the insert fills the auto-increment Id into the object.
            // Both branches return the number of rows affected, not the Id.
            return country.Id == 0 ? await _database.InsertAsync(country) : await _database.UpdateAsync(country);
        }

        public async Task<List<Country>> GetCountriesAsync()
        {
            await Initialize();
            // Ordering by an auto-increment Id gives insertion order.
            return await _database.Table<Country>().OrderBy(x => x.Id).ToListAsync();
        }

        public async Task<int> SaveProvinceAsync(Province province)
        {
            await Initialize();
            return province.Id == 0 ? await _database.InsertAsync(province) : await _database.UpdateAsync(province);
        }

        public async Task<List<Province>> GetProvincesAsync()
        {
            await Initialize();
            return await _database.Table<Province>().OrderBy(x => x.Id).ToListAsync();
        }
        #endregion

        #region Attention plans
        public async Task SaveAttentionPlanAsync(AttentionPlan attentionPlan)
        {
            await Initialize();
            // The transaction saves the plan and its features together or not at all.
            await _database.RunInTransactionAsync(connection => SaveAttentionPlan(connection, attentionPlan));
        }

        private static void SaveAttentionPlan(SQLiteConnection connection, AttentionPlan attentionPlan)
        {
            // The insert fills attentionPlan.Id, which the features below need before they can
            // point at the plan.
            if (attentionPlan.Id == 0)
                connection.Insert(attentionPlan);
            else
                connection.Update(attentionPlan);

            // Deleting first means a shorter list leaves no stale features behind. A null Features
            // list removes every stored feature of the plan.
            connection.Table<AttentionPlanFeature>().Delete(x => x.AttentionPlanId == attentionPlan.Id);
            var features = attentionPlan.Features ?? new List<AttentionPlanFeature>();
            for (int i = 0; i < features.Count; i++)
            {
                features[i].AttentionPlanId = attentionPlan.Id;
                // Order follows the list position: features [A, B, C] are stored as 0, 1 and 2,
                // which the getter sorts by.
                features[i].Order = i;
                connection.Insert(features[i]);
            }
        }

        public async Task<List<AttentionPlan>> GetAttentionPlanAsync()
        {
            await Initialize();
            List<AttentionPlan> attentionPlans = await _database.Table<AttentionPlan>().OrderBy(x => x.Id).ToListAsync();
            foreach (var attentionPlan in attentionPlans)
            {
                // Each plan costs one extra query for its features, sorted by Order.
                attentionPlan.Features = await _database.Table<AttentionPlanFeature>()
                    .Where(x => x.AttentionPlanId == attentionPlan.Id).OrderBy(x => x.Order).ToListAsync();
            }
            return attentionPlans;
        }
        #endregion

        #region Water analysis constants
        public async Task<int> SaveWaterAnalysisConstantAsync(WaterAnalysisConstant waterAnalysisConstant)
        {
            await Initialize();
            // Insert-or-replace matches on the class's primary key.
            return await _database.InsertOrReplaceAsync(waterAnalysisConstant);
        }

        public async Task<List<WaterAnalysisConstant>> GetAllWaterAnalysisConstantAsync()
        {
            await Initialize();
            return await _database.Table<WaterAnalysisConstant>().ToListAsync();
        }

        public async Task<WaterAnalysisConstant> GetWaterAnalysisConstantByTypeAsync(TypeWaterAnalysisConstant typeWaterAnalysisConstant)
        {
            await Initialize();
            // Returns the first match, or null when no constant of that type is stored.
            return await _database.Table<WaterAnalysisConstant>().Where(x => x.Type == typeWaterAnalysisConstant).FirstOrDefaultAsync();
        }
        #endregion

        #region Premium profile
        public async Task<bool> HasPremiumDrainPumpFilledOut()
        {
            PremiumProfile premiumProfile = await GetPremiumProfileAsync();
            // A missing profile and a stored DrainPump of 0 both count as not filled out.
            return premiumProfile != null && premiumProfile.DrainPump > 0;
        }

        /// <summary>
        /// Keeps a single profile row: rows of any other user are deleted.
        /// </summary>
        public async Task<int> SavePremiumProfileAsync(PremiumProfile premiuimProfile)
        {
            await Initialize();
            await _database.Table<PremiumProfile>().DeleteAsync(x => x.UserId != premiuimProfile.UserId);
            return await _database.InsertOrReplaceAsync(premiuimProfile);
        }

        public async Task UpdateMobilePhonePremiumProfileAsync(string mobilePhone)
        {
            PremiumProfile premiumProfile = await GetPremiumProfileAsync();
            // Without a stored profile the phone number is not saved anywhere.
            if (premiumProfile != null)
            {
                premiumProfile.MobilePhone = mobilePhone;
                await _database.UpdateAsync(premiumProfile);
            }
        }

        public async Task<double> GetPoolCapacityPremiumProfile()
        {
            PremiumProfile premiumProfile = await GetPremiumProfileAsync();
            // A missing profile reads as 0, the same as a stored capacity of 0.
            return premiumProfile?.Capacity ?? 0;
        }

        public async Task<double> GetDrainPumpPremiumProfile()
        {
            PremiumProfile premiumProfile = await GetPremiumProfileAsync();
            return premiumProfile?.DrainPump ?? 0;
        }

        public async Task<PremiumProfile> GetPremiumProfileAsync()
        {
            await Initialize();
            return await _database.Table<PremiumProfile>().FirstOrDefaultAsync();
        }

        public async Task ClearPremiumProfileAsync()
        {
            await Initialize();
            await _database.DeleteAllAsync<PremiumProfile>();
        }

        public async Task<int> UpdatePremiumProfileAsync(PremiumProfile premiumProfile)
        {
            await Initialize();
            // If no row has this UserId, nothing changes and the result is 0.
            return await _database.UpdateAsync(premiumProfile);
        }
        #endregion

        #region Maintenance guides
        public async Task SaveAmbAsync(Amb amb)
        {
            await Initialize();
            await _database.RunInTransactionAsync(connection => SaveAmb(connection, amb));
        }

        private static void SaveAmb(SQLiteConnection connection, Amb amb)
        {
            if (amb.Id == 0)
                connection.Insert(amb);
            else
                connection.Update(amb);

            // Same rule as for plan features: old steps are removed, then the list is stored again
            // with Order 0, 1, 2 and so on.
            connection.Table<Step>().Delete(x => x.AmbId == amb.Id);
            var steps = amb.Steps ?? new List<Step>();
            for (int i = 0; i < steps.Count; i++)
            {
                steps[i].AmbId = amb.Id;
                steps[i].Order = i;
                connection.Insert(steps[i]);
            }
        }

        public async Task<List<Amb>> GetFundamentalsAmbsAsync()
        {
            await Initialize();
            // A null group name marks a fundamental guide.
            List<Amb> ambs = await _database.Table<Amb>().Where(x => x.TypeAmbElementalGroupName == null).OrderBy(x => x.Id).ToListAsync();
            return await LoadStepsAsync(ambs);
        }

        public async Task<List<Amb>> GetElementalsAmbsByTypeAsync(TypeAmbElementalGroupName typeAmbElementalGroupName)
        {
            await Initialize();
            // Guides store the enum member's name, so the query compares text: renaming a member
            // leaves its stored guides unmatched.
            string groupName = typeAmbElementalGroupName.ToString();
            List<Amb> ambs = await _database.Table<Amb>().Where(x => x.TypeAmbElementalGroupName == groupName).OrderBy(x => x.Id).ToListAsync();
            return await LoadStepsAsync(ambs);
        }

        public async Task<Amb> GetAmbByProcedureId(int procedureId)
        {
            await Initialize();
            // If several guides share a ProcedureId, the first one found is returned.
            Amb amb = await _database.Table<Amb>().Where(x => x.ProcedureId == procedureId).FirstOrDefaultAsync();
            if (amb != null)
            {
                // Steps are filled into the same Amb object; the wrapping list is only a vehicle.
                await LoadStepsAsync(new List<Amb> { amb });
            }
            return amb;
        }

        private async Task<List<Amb>> LoadStepsAsync(List<Amb> ambs)
        {
            foreach (var amb in ambs)
            {
                amb.Steps = await _database.Table<Step>().Where(x => x.AmbId == amb.Id).OrderBy(x => x.Order).ToListAsync();
            }
            return ambs;
        }
        #endregion

        #region Notifications
        /// <summary>
        /// A known notification keeps its read state (it stays read once read) and its Body when
        /// the incoming copy has none, as list refreshes carry only id, title and send time.
        /// </summary>
        public async Task SaveNotificationAsync(Notification notification)
        {
            await Initialize();
            Notification existing = await _database.FindAsync<Notification>(notification.NotificationId);
            if (existing == null)
            {
                await _database.InsertAsync(notification);
                return;
            }

            // IsNew is combined with AND, so a read notification stays read: existing false with
            // incoming true gives false, and existing true with incoming false gives false.
            notification.IsNew = existing.IsNew && notification.IsNew;
            // Only a null Body keeps the stored one; an empty string replaces it.
            notification.Body = notification.Body ?? existing.Body;
            await _database.UpdateAsync(notification);
        }

        public async Task<List<Notification>> GetAllNotificationsAsync()
        {
            await Initialize();
            // Newest first, by send time.
            return await _database.Table<Notification>().OrderByDescending(x => x.SendTime).ToListAsync();
        }

        public async Task<Notification> GetNotificationsByIdAsync(string notificationId)
        {
            await Initialize();
            return await _database.FindAsync<Notification>(notificationId);
        }

        public async Task RemoveNotification(Notification notification)
        {
            await Initialize();
            // The row is matched by the notification's primary key, NotificationId.
            await _database.DeleteAsync(notification);
        }
        #endregion

        /// <summary>
        /// Shape of the seed file shipped with the shared project.
        /// </summary>
        private class SeedData
        {
            /// <summary>
            /// Property names match the keys in the JSON file. A list missing from the file stays
            /// null, and seeding an empty table from it throws, which rolls back the whole seed.
            /// </summary>
            public List<Country> Countries { get; set; }
            public List<Province> Provinces { get; set; }
            public List<WaterAnalysisConstant> WaterAnalysisConstants { get; set; }
            public List<Amb> Ambs { get; set; }
            public List<AttentionPlan> AttentionPlans { get; set; }
        }
    }
}
