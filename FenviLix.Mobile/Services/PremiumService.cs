/*
 * Stores the user's pool profile in the local database and on the server, copies its fields into
 * analytics user properties, and keeps the membership flag in settings in step with it. Every save
 * or update path runs the local step first, which sets analytics and then writes the database, and
 * only then calls the server, so a failed request leaves local data already changed. The
 * membership flag is set after an add or a fetch succeeds and cleared when the server reports no
 * profile. Read-only checks such as HasMobilePhonePremiumProfileAsync and
 * ShowOwnersWithOldPoolMessage trust that flag before they look at local data.
 */
using FenviLix.Mobile.CustomExceptions;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Helpers;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Api;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Request;
using FenviLix.Mobile.Services.Settings;
using System;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services
{
    public class PremiumService : IPremiumService
    {
        private readonly IRequestService _requestProvider;
        private readonly ILoggerService _loggerService;
        private readonly IDataBaseOperations _databaseService;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Holds the IsMemberUser, FirstProfileFinished and WelcomeFinished flags that this class
        /// writes, and reads IsMemberUser as a gate for its checks.
        /// </summary>
        private readonly ISettingsService _settingsService;

        public PremiumService(
            IDataBaseOperations databaseService,
            IRequestService requestProvider,
            ILoggerService loggerService,
            IAnalyticsService analyticsService,
            ISettingsService settingsService)
        {
            _databaseService = databaseService;
            _requestProvider = requestProvider;
            _loggerService = loggerService;
            _analyticsService = analyticsService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// 27/11/2019 Obtener la info de usuario premium
        /// </summary>
        /// <returns></returns>
        public async Task<PremiumProfile> GetLocalPremiumProfile()
        {
            // May return null when no profile is stored; the callers in this class test for null
            // before using it.
            return await _databaseService.GetPremiumProfileAsync();
        }

        /// <summary>
        /// 27/11/2019 Guarda los datos del premium profile, en sqlite y en el servidor
        /// </summary>
        /// <param name="premiumProfile"></param>
        public async Task SavePremiumProfileUserDataAsync(PremiumProfile premiumProfile)
        {
            // Runs the local save before the POST, so the database and analytics already hold the
            // new values if the request throws.
            await SavePremiumProfileUserLocalDbAsync(premiumProfile);

            PremiumProfileRequest premiumProfileApi = CreatePremiumProfileRequest(premiumProfile);
            string apiAddPremiumProfileUrl = string.Format(Constants.RequestProvider.AddPremiumProfileEndpoint);
            // The response is not used; any exception from the request propagates to the caller,
            // and SetMemberUser is then skipped.
            await _requestProvider.PostAsync(apiAddPremiumProfileUrl, premiumProfileApi);
            // Reached only when the POST returned without throwing, so a failed add never marks
            // the user as a member.
            SetMemberUser();
        }

        public async Task UpdatePremiumProfileUserDataAsync(PremiumProfile premiumProfile)
        {
            // Same local-then-server order as the save path, but it posts to the update endpoint
            // and leaves the membership flag unchanged.
            await SavePremiumProfileUserLocalDbAsync(premiumProfile);

            PremiumProfileRequest premiumProfileApi = CreatePremiumProfileRequest(premiumProfile);
            string apiUpdatePremiumProfileUrl = string.Format(Constants.RequestProvider.UpdatePremiumProfileEndpoint);
            await _requestProvider.PostAsync(apiUpdatePremiumProfileUrl, premiumProfileApi);
        }

        private async Task SavePremiumProfileUserLocalDbAsync(PremiumProfile premiumProfile)
        {
            // Analytics is set before the database write, and its errors are swallowed, so it can
            // never block the save.
            SaveAnalyticsPremiumProperties(premiumProfile);
            await _databaseService.SavePremiumProfileAsync(premiumProfile);
        }

        private void SaveAnalyticsPremiumProperties(PremiumProfile premiumProfile)
        {
            try
            {
                // Each value is sent through ToString; if one call throws, the properties after it
                // are not set, the error is logged, and the caller still goes on to the database
                // save.
                _analyticsService.SetUserProperty(premiumProfile.Capacity.ToString(), AnalyticsPropertyKeys.POOL_CAPACITY);
                _analyticsService.SetUserProperty(premiumProfile.ConstructionYear.ToString(), AnalyticsPropertyKeys.POOL_CONSTRUCTION_YEAR);
                _analyticsService.SetUserProperty(premiumProfile.Country.ToString(), AnalyticsPropertyKeys.POOL_COUNTRY);
                _analyticsService.SetUserProperty(premiumProfile.DrainPump.ToString(), AnalyticsPropertyKeys.POOL_DRAIN_PUMP);
                _analyticsService.SetUserProperty(premiumProfile.HeatPump.ToString(), AnalyticsPropertyKeys.POOL_HEAT_PUMP);
                _analyticsService.SetUserProperty(premiumProfile.Location.ToString(), AnalyticsPropertyKeys.POOL_INDOOR_OR_OUTDOOR);
                _analyticsService.SetUserProperty(premiumProfile.PhDispenser.ToString(), AnalyticsPropertyKeys.POOL_PH_DISPENSER);
                _analyticsService.SetUserProperty(premiumProfile.ProvinceInstallation.ToString(), AnalyticsPropertyKeys.POOL_PROVINCE);
                _analyticsService.SetUserProperty(premiumProfile.SalineChlorinator.ToString(), AnalyticsPropertyKeys.POOL_SALINE_CHLORINATOR);
                _analyticsService.SetUserProperty(premiumProfile.ThermalBlanket.ToString(), AnalyticsPropertyKeys.POOL_THERMAL_BLANKET);
                _analyticsService.SetUserProperty(premiumProfile.WinterCover.ToString(), AnalyticsPropertyKeys.POOL_WINTER_COVER);
            }
            catch (Exception ex)
            {
                _loggerService.LogError(ex);
            }
        }

        private void SetMemberUser()
        {
            _settingsService.IsMemberUser = true;
        }

        private PremiumProfileRequest CreatePremiumProfileRequest(PremiumProfile premiumProfile)
        {
            // Copies the profile field by field, so a field added to PremiumProfile reaches the
            // server only once it is added here. MobilePhone, PostalCode and UserId are sent,
            // although they are not analytics properties.
            return new PremiumProfileRequest()
            {
                Capacity = premiumProfile.Capacity,
                ConstructionYear = premiumProfile.ConstructionYear,
                HeatPump = premiumProfile.HeatPump,
                Location = premiumProfile.Location,
                MobilePhone = premiumProfile.MobilePhone,
                PhDispenser = premiumProfile.PhDispenser,
                PostalCode = premiumProfile.PostalCode,
                ProvinceInstallation = premiumProfile.ProvinceInstallation,
                SalineChlorinator = premiumProfile.SalineChlorinator,
                ThermalBlanket = premiumProfile.ThermalBlanket,
                UserId = premiumProfile.UserId,
                WinterCover = premiumProfile.WinterCover,
                Country = premiumProfile.Country,
                DrainPump = premiumProfile.DrainPump
            };
        }

        private async Task<PremiumProfile> GetPremiumProfileByUserId(string userId)
        {
            // The userId is placed into the endpoint format as given, with no escaping in this
            // method.
            string apiGetPremiumProfileUrl = string.Format(Constants.RequestProvider.GetPremiumProfileByUserIdEndpoint, userId);
            return await _requestProvider.GetAsync<PremiumProfile>(apiGetPremiumProfileUrl);
        }

        public async Task GetAndSavePremiumProfile(string userId)
        {
            try
            {
                // Fetches from the server first; nothing local or in settings changes until this
                // returns a profile.
                PremiumProfile premiumProfile = await GetPremiumProfileByUserId(userId);
                await SavePremiumProfileUserLocalDbAsync(premiumProfile);
                SetMemberUser();
                // After a successful fetch, both onboarding flags are marked finished together
                // with the membership flag.
                _settingsService.FirstProfileFinished = true;
                _settingsService.WelcomeFinished = true;
            }
            catch (ItemNotFoundException)
            {
                // A missing server profile clears membership only; FirstProfileFinished and
                // WelcomeFinished keep their previous values.
                _settingsService.IsMemberUser = false;
            }
            catch (Exception ex)
            {
                // Any other failure is logged and swallowed, so settings stay as they were and the
                // caller cannot tell that the fetch failed.
                _loggerService.LogError(ex);
            }
        }

        public async Task<bool> HasMobilePhonePremiumProfileAsync()
        {
            // 17/03/2020 Si no es usuario premium => no tiene el telefono
            if (!_settingsService.IsMemberUser)
            {
                return false;
            }

            // 17/03/2020 Si es premium, miro si tiene telefono
            PremiumProfile premiumProfile = await GetLocalPremiumProfile();
            // A missing profile, or a phone that is empty or only whitespace, counts as no phone.
            return premiumProfile != null && !string.IsNullOrWhiteSpace(premiumProfile.MobilePhone);
        }

        public async Task UpdateMobilePhone(string mobilePhone)
        {
            // 17/03/2020 Obtengo el usuario y el telefono local como parámetros de la request
            User localUser = await _databaseService.GetUserAsync();

            // 26/06/2020 Actualizamos el telefono del usuario en el almacenamiento local
            await _databaseService.UpdateMobilePhonePremiumProfileAsync(mobilePhone);

            // The phone and the user id are inserted into the endpoint format as given. The
            // request's string result is discarded, and any failure propagates after the local
            // update has already happened.
            string apiUpdateMobilePhoneUrl = string.Format(Constants.RequestProvider.UpdateMobilePhonePremiumProfileEndpoint, mobilePhone, localUser.UserId);
            await _requestProvider.GetAsync<string>(apiUpdateMobilePhoneUrl);
        }

        public async Task<double> GetPoolCapacity()
        {
            return await _databaseService.GetPoolCapacityPremiumProfile();
        }

        public async Task<bool> HasPremiumDrainPumpFilledOut()
        {
            return await _databaseService.HasPremiumDrainPumpFilledOut();
        }

        public async Task<bool> ShowOwnersWithOldPoolMessage()
        {
            // 25/11/2020 No es premium -> no mostrar
            if (!_settingsService.IsMemberUser)
            {
                return false;
            }

            bool showOwnersWithOldPoolMessage = false;

            // 06/01/2021 Comprobamos que sea usuario Premium, el año de construcción de la piscina sea menor a X y si la última fecha de decisión es superior a la fecha de hoy + días diff
            PremiumProfile premiumProfile = await GetLocalPremiumProfile();
            if (premiumProfile != null)
            {
                // Compares calendar years only, ignoring month and day: a pool built 12 years
                // before the current year gives 12.
                int numberOfYears = DateTimeOffset.Now.Year - premiumProfile.ConstructionYear;
                // The comparison is strict, so an age exactly equal to the threshold does not show
                // the message.
                if (numberOfYears > Constants.PREMIUM_CONSTRUCTION_POOL_DIFF_YEARS)
                {
                    LocalSettings localSettings = await _databaseService.GetLocalSettingsAsync();
                    // Without stored local settings the result stays false.
                    if (localSettings != null)
                    {
                        // 06/01/2021 Si no tiene último decisión -> se muestra
                        if (!localSettings.LastOwnerWithOldPoolAppDecision.HasValue)
                        {
                            showOwnersWithOldPoolMessage = true;
                        }
                        else // 06/01/2021 Comprobar que la última decisión es de más de X días
                        {
                            // The message shows again only once the configured number of days has
                            // fully passed since the last decision. For example, with a gap of 30
                            // days, a decision 31 days ago gives true and one 29 days ago gives
                            // false.
                            DateTimeOffset dateLastDecision = localSettings.LastOwnerWithOldPoolAppDecision.Value.AddDays(Constants.LAST_OWNER_WITH_OLDPOOL_DECISION_DIFF_DAYS);
                            showOwnersWithOldPoolMessage = dateLastDecision < DateTimeOffset.Now;
                        }
                    }
                }
            }

            return showOwnersWithOldPoolMessage;
        }

        public async Task UpdateOwnerWithOldPoolLastDateDecision()
        {
            // The date stored here is the one that ShowOwnersWithOldPoolMessage adds its day gap
            // to.
            await _databaseService.UpdateOwnerWithOldPoolLastDateDecision();
        }
    }
}
