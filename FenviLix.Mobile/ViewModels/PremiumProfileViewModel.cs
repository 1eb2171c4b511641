/*
 * Backs a profile form where the user edits an account name and e-mail and describes a pool:
 * capacity, construction year, location, country and province, equipment answered yes or no, and
 * drain pump size. The constructor wires the drain pump and plans commands, reads the app version
 * and attaches validation rules. OnNavigationData then decides which sections show, and
 * InitializeAsync loads countries, provinces and the local user, plus the stored pool profile and
 * active plans for members. Saving runs Validate, builds a PremiumProfile from the field values,
 * stores it through the user and premium services according to membership, navigates on and
 * refreshes the push notification tag. The settings service is shared state: IsMemberUser picks
 * the load and save paths, and FirstProfileFinished gates the name and e-mail rules and is set by
 * the save and skip paths.
 */
using FenviLix.Mobile.CustomExceptions;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Interfaces;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.NavigationHelpers;
using FenviLix.Mobile.Services;
using FenviLix.Mobile.Services.Dialog;
using FenviLix.Mobile.Services.LogService;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.PushNotifications;
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.Services.TechnicalHelpServices;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.Utils;
using FenviLix.Mobile.ViewModels.Base;
using FenviLix.Mobile.ViewModels.TechnicalHelp;
using FenviLix.Mobile.Validations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using FenviLix.Mobile.Helpers;

namespace FenviLix.Mobile.ViewModels
{
    /// <summary>
    /// Binding source for the profile page. Every editable field is a ValidatableObject whose Value
    /// is written when data loads and read back by CreatePremiumProfile when saving.
    /// </summary>
    public class PremiumProfileViewModel : ViewModelBase
    {
        readonly IUserService _userService;
        readonly IPremiumService _premiumService;
        readonly IDataBaseOperations _databaseService;
        readonly ISettingsService _settingsService;
        readonly IPushNotificationsService _pushNotificationService;
        readonly ITechnicalHelpService _technicalService;
        readonly IAppInfo _appInfoService;
        /// <summary>
        /// Set once in the constructor from IAppInfo.VersionString and shown through AppVersion.
        /// </summary>
        readonly string _appVersion;
        private string _headerTitle;
        public string AppVersion
        {
            get
            {
                // Prefixes "v " with a space, so a version string X is displayed as "v X".
                return "v " + _appVersion;
            }
        }
        public string HeaderTitle
        {
            get { return _headerTitle; }
            set
            {
                // Ordinal comparison returns early for identical text, so bindings get no
                // PropertyChanged when the value does not change; the other string properties
                // follow the same pattern.
                if (string.Equals(_headerTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                _headerTitle = value;
                OnPropertyChanged(nameof(HeaderTitle));
            }
        }
        /// <summary>
        /// Starts from the resource text; SetVisiblesFields empties it when the navigation data
        /// asks to hide the tab title.
        /// </summary>
        private string _title = Resources.MyProfileTitle;
        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }

                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }
        private string _email;
        public string Email
        {
            get { return _email; }
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal))
                {
                    return;
                }

                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }
        private string _userName;
        public string UserName
        {
            get { return _userName; }
            set
            {
                if (string.Equals(_userName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        private User _currentUser;
        /// <summary>
        /// Private and set only by LoadUserData. CreatePremiumProfile reads UserId from it, so if
        /// loading failed and it is still null, saving throws and the error alert in
        /// SendPremiumUserInfoAsync is shown.
        /// </summary>
        private User CurrentUser
        {
            get { return _currentUser; }
            set
            {
                if (Equals(_currentUser, value))
                {
                    return;
                }

                _currentUser = value;
                OnPropertyChanged(nameof(CurrentUser));
            }
        }

        /// <summary>
        /// Each read builds a new list. The entries use a comma as decimal separator, and their
        /// order (index 0, 1, 2) is what GetDrainPumpAdditionalInfo maps to texts.
        /// LoadPremiumProfilData writes stored values in this same comma form.
        /// </summary>
        public List<string> DrainPumps
        {
            get
            {
                return new List<string>() { "1", "0,75", "0,5" };
            }
        }

        public List<string> LocationSource
        {
            get
            {
                return new List<string>() { "Exterior", "Interior" };
            }
        }

        /// <summary>
        /// These exact strings are what GetStringByBool produces and GetBoolByString accepts; only
        /// "Sí" maps to true.
        /// </summary>
        public List<string> YesOrNoSource
        {
            get
            {
                return new List<string> { "Sí", "No" };
            }
        }

        private List<string> _provinces;
        /// <summary>
        /// Filled by SetProvinces with province names from the local database.
        /// </summary>
        public List<string> ProvincesSource
        {
            get
            {
                return _provinces;
            }
            set
            {
                if (Equals(_provinces, value))
                {
                    return;
                }

                _provinces = value;
                OnPropertyChanged(nameof(ProvincesSource));
            }
        }

        private List<string> _countries;
        /// <summary>
        /// Filled by SetCountries; its order is what CountriesSelectedIndex indexes into.
        /// </summary>
        public List<string> CountriesSource
        {
            get
            {
                return _countries;
            }
            set
            {
                if (Equals(_countries, value))
                {
                    return;
                }

                _countries = value;
                OnPropertyChanged(nameof(CountriesSource));
            }
        }

        private ValidatableObject<string> _poolCapacity = new ValidatableObject<string>();
        /// <summary>
        /// Held as text so the picker or the capacity popup can set it; CreatePremiumProfile
        /// converts it to a number with ConverterUtil.
        /// </summary>
        public ValidatableObject<string> PoolCapacity
        {
            get
            {
                return _poolCapacity;
            }
            set
            {
                // These setters compare by reference. The view model itself only writes to Value
                // and never replaces these objects, so the rules attached in AddValidations stay
                // in place; an object assigned here would keep only the rules it already carries.
                if (Equals(_poolCapacity, value))
                {
                    return;
                }

                _poolCapacity = value;
                OnPropertyChanged(nameof(PoolCapacity));
            }
        }
        private ValidatableObject<int> _constructionYear = new ValidatableObject<int>();
        /// <summary>
        /// Checked by both the non-empty rule and the year rule in AddValidations.
        /// </summary>
        public ValidatableObject<int> ConstructionYear
        {
            get
            {
                return _constructionYear;
            }
            set
            {
                if (Equals(_constructionYear, value))
                {
                    return;
                }

                _constructionYear = value;
                OnPropertyChanged(nameof(ConstructionYear));
            }
        }
        private ValidatableObject<string> _postalCode = new ValidatableObject<string>();
        public ValidatableObject<string> PostalCode
        {
            get
            {
                return _postalCode;
            }
            set
            {
                if (Equals(_postalCode, value))
                {
                    return;
                }

                _postalCode = value;
                OnPropertyChanged(nameof(PostalCode));
            }
        }
        private ValidatableObject<string> _mobilePhone = new ValidatableObject<string>();
        public ValidatableObject<string> MobilePhone
        {
            get
            {
                return _mobilePhone;
            }
            set
            {
                if (Equals(_mobilePhone, value))
                {
                    return;
                }

                _mobilePhone = value;
                OnPropertyChanged(nameof(MobilePhone));
            }
        }
        private ValidatableObject<string> _nameToEdit = new ValidatableObject<string>();
        public ValidatableObject<string> NameToEdit
        {
            get
            {
                return _nameToEdit;
            }
            set
            {
                if (Equals(_nameToEdit, value))
                {
                    return;
                }

                _nameToEdit = value;
                OnPropertyChanged(nameof(NameToEdit));
            }
        }
        private ValidatableObject<string> _emailToEdit = new ValidatableObject<string>();
        public ValidatableObject<string> EmailToEdit
        {
            get
            {
                return _emailToEdit;
            }
            set
            {
                if (Equals(_emailToEdit, value))
                {
                    return;
                }

                _emailToEdit = value;
                OnPropertyChanged(nameof(EmailToEdit));
            }
        }
        private ValidatableObject<string> _selectedLocation = new ValidatableObject<string>();
        public ValidatableObject<string> SelectedLocation
        {
            get
            {
                return _selectedLocation;
            }
            set
            {
                if (Equals(_selectedLocation, value))
                {
                    return;
                }

                _selectedLocation = value;
                OnPropertyChanged(nameof(SelectedLocation));
            }
        }
        private ValidatableObject<string> _selectedProvinceInstallation = new ValidatableObject<string>();
        public ValidatableObject<string> SelectedProvinceInstallation
        {
            get
            {
                return _selectedProvinceInstallation;
            }
            set
            {
                if (Equals(_selectedProvinceInstallation, value))
                {
                    return;
                }

                _selectedProvinceInstallation = value;
                OnPropertyChanged(nameof(SelectedProvinceInstallation));
            }
        }
        private ValidatableObject<string> _selectedSalineChlorinator = new ValidatableObject<string>();
        public ValidatableObject<string> SelectedSalineChlorinator
        {
            get
            {
                return _selectedSalineChlorinator;
            }
            set
            {
                if (Equals(_selectedSalineChlorinator, value))
                {
                    return;
                }

                _selectedSalineChlorinator = value;
                OnPropertyChanged(nameof(SelectedSalineChlorinator));
            }
        }
        private ValidatableObject<string> _selectedThermalBlanket = new ValidatableObject<string>();
        public ValidatableObject<string> SelectedThermalBlanket
        {
            get
            {
                return _selectedThermalBlanket;
            }
            set
            {
                if (Equals(_selectedThermalBlanket, value))
                {
                    return;
                }

                _selectedThermalBlanket = value;
                OnPropertyChanged(nameof(SelectedThermalBlanket));
            }
        }
        private ValidatableObject<string> _selectedWinterCover = new ValidatableObject<string>();
        public ValidatableObject<string> SelectedWinterCover
        {
            get
            {
                return _selectedWinterCover;
            }
            set
            {
                if (Equals(_selectedWinterCover, value))
                {
                    return;
                }

                _selectedWinterCover = value;
                OnPropertyChanged(nameof(SelectedWinterCover));
            }
        }
        private ValidatableObject<string> _selectedPhDispenser = new ValidatableObject<string>();
        public ValidatableObject<string> SelectedPhDispenser
        {
            get
            {
                return _selectedPhDispenser;
            }
            set
            {
                if (Equals(_selectedPhDispenser, value))
                {
                    return;
                }

                _selectedPhDispenser = value;
                OnPropertyChanged(nameof(SelectedPhDispenser));
            }
        }
        private ValidatableObject<string> _selectedHeatPump = new ValidatableObject<string>();
        public ValidatableObject<string> SelectedHeatPump
        {
            get
            {
                return _selectedHeatPump;
            }
            set
            {
                if (Equals(_selectedHeatPump, value))
                {
                    return;
                }

                _selectedHeatPump = value;
                OnPropertyChanged(nameof(SelectedHeatPump));
            }
        }
        private ValidatableObject<string> _selectedCountry = new ValidatableObject<string>();
        public ValidatableObject<string> SelectedCountry
        {
            get
            {
                return _selectedCountry;
            }
            set
            {
                if (Equals(_selectedCountry, value))
                {
                    return;
                }

                _selectedCountry = value;
                OnPropertyChanged(nameof(SelectedCountry));
            }
        }
        private ValidatableObject<string> _selectedDrainPump = new ValidatableObject<string>();
        public ValidatableObject<string> SelectedDrainPump
        {
            get
            {
                return _selectedDrainPump;
            }
            set
            {
                if (Equals(_selectedDrainPump, value))
                {
                    return;
                }

                _selectedDrainPump = value;
                OnPropertyChanged(nameof(SelectedDrainPump));
            }
        }
        /// <summary>
        /// Read from settings on every get and never announced through PropertyChanged, so a
        /// binding sees a changed setting only when it reads again.
        /// </summary>
        public bool IsMemberUser
        {
            get
            {
                return _settingsService.IsMemberUser;
            }
        }

        /// <summary>
        /// Mirrors FirstProfileFinished, which GoToOnBoardingView, GoToMainView and GoToHome set to
        /// true. When true, Validate also checks the name and e-mail.
        /// </summary>
        public bool IsLoggedUser
        {
            get
            {
                return _settingsService.FirstProfileFinished;
            }
        }

        private bool _isShowEditUserInfo;
        /// <summary>
        /// Computed in SetVisiblesFields. For non-members it also decides whether
        /// SendPremiumUserInfoAsync sends the name and e-mail.
        /// </summary>
        public bool IsShowEditUserInfo
        {
            get
            {
                return _isShowEditUserInfo;
            }
            set
            {
                if (_isShowEditUserInfo == value)
                {
                    return;
                }

                _isShowEditUserInfo = value;

                OnPropertyChanged(nameof(IsShowEditUserInfo));
            }
        }
        private bool _isProvinceAvailable;
        /// <summary>
        /// Changed only through the CountriesSelectedIndex setter. It decides whether the province
        /// is validated, whether CreatePremiumProfile keeps it, and through that the push
        /// notification tag.
        /// </summary>
        public bool IsProvinceAvailable
        {
            get
            {
                return _isProvinceAvailable;
            }
            set
            {
                if (_isProvinceAvailable == value)
                {
                    return;
                }

                _isProvinceAvailable = value;

                OnPropertyChanged(nameof(IsProvinceAvailable));
            }
        }
        /// <summary>
        /// -1 means no country picked; the setter treats it as no selection and leaves
        /// IsProvinceAvailable unchanged.
        /// </summary>
        private int countriesSelectedIndex = -1;

        public int CountriesSelectedIndex
        {
            get { return countriesSelectedIndex; }
            set
            {
                if (countriesSelectedIndex != value)
                {
                    countriesSelectedIndex = value;
                    OnPropertyChanged(nameof(CountriesSelectedIndex));
                    // CountriesSource is filled asynchronously by SetCountries, so an index can
                    // arrive before the list exists; -1 means no selection.
                    if (CountriesSource != null && countriesSelectedIndex >= 0 && countriesSelectedIndex < CountriesSource.Count)
                    {
                        // Example: with CountriesSource ["X", default country] an index of 1 makes
                        // provinces available and an index of 0 hides them.
                        IsProvinceAvailable = CountriesSource[countriesSelectedIndex] == Constants.DefaultCountryName;
                    }
                }
            }
        }

        private bool _isDrainPumpAdditionalInfoVisible;
        /// <summary>
        /// Set to true by OnDrainPumpChanged once a pump is picked; nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool IsDrainPumpAdditionalInfoVisible
        {
            get { return _isDrainPumpAdditionalInfoVisible; }
            set
            {
                if (_isDrainPumpAdditionalInfoVisible == value)
                {
                    return;
                }

                _isDrainPumpAdditionalInfoVisible = value;

                OnPropertyChanged(nameof(IsDrainPumpAdditionalInfoVisible));
            }
        }

        private string _drainPumpAdditionalInfo;
        public string DrainPumpAdditionalInfo
        {
            get { return _drainPumpAdditionalInfo; }
            set
            {
                if (string.Equals(_drainPumpAdditionalInfo, value, StringComparison.Ordinal))
                {
                    return;
                }

                _drainPumpAdditionalInfo = value;
                OnPropertyChanged(nameof(DrainPumpAdditionalInfo));
            }
        }

        private bool _hasActivePlan;
        /// <summary>
        /// Reset to false at the start of every LoadPlans call, so an empty or null plan list hides
        /// the plans section.
        /// </summary>
        public bool HasActivePlan
        {
            get { return _hasActivePlan; }
            set
            {
                if (_hasActivePlan == value)
                {
                    return;
                }

                _hasActivePlan = value;

                OnPropertyChanged(nameof(HasActivePlan));
            }
        }
        
        private int _activePlansCount;
        /// <summary>
        /// Updated only when at least one plan exists; with no plans it and PlansDetails keep their
        /// earlier values.
        /// </summary>
        public int ActivePlansCount
        {
            get { return _activePlansCount; }
            set
            {
                if (_activePlansCount == value)
                {
                    return;
                }

                _activePlansCount = value;
                OnPropertyChanged(nameof(ActivePlansCount));
            }
        }

        private string _plansDetails;
        public string PlansDetails
        {
            get { return _plansDetails; }
            set
            {
                if (string.Equals(_plansDetails, value, StringComparison.Ordinal))
                {
                    return;
                }

                _plansDetails = value;
                OnPropertyChanged(nameof(PlansDetails));
            }
        }

        /// <summary>
        /// Each read of these command properties returns a new AsyncCommand wrapping the named
        /// method.
        /// </summary>
        public System.Windows.Input.ICommand SendPremiumUserInfoCommand
        {
            get { return new AsyncCommand(SendPremiumUserInfoAsync); }
        }
        public System.Windows.Input.ICommand SkipScreenCommand
        {
            get { return new AsyncCommand(GoToHome); }
        }
        public System.Windows.Input.ICommand OpenCalculatePoolCapacityCommand
        {
            get { return new AsyncCommand(OpenCalculatePoolCapacity); }
        }

        //Go to OnboardingMemberTools
        public System.Windows.Input.ICommand KnowMoreMemberUser
        {
            get { return new AsyncCommand(GoToAdvancedUtilities); }
        }

        /// <summary>
        /// Unlike the getters above, this command and GoToSummaryPlansCommand are created once in
        /// the constructor and kept in fields.
        /// </summary>
        private System.Windows.Input.ICommand _onSelectedDrainPumpChangedCommand;
        public System.Windows.Input.ICommand OnSelectedDrainPumpChangedCommand
        {
            get
            {
                return _onSelectedDrainPumpChangedCommand;
            }
            private set
            {
                if (Equals(_onSelectedDrainPumpChangedCommand, value))
                {
                    return;
                }

                _onSelectedDrainPumpChangedCommand = value;

                OnPropertyChanged(nameof(OnSelectedDrainPumpChangedCommand));
            }
        }

        private System.Windows.Input.ICommand _goToSummaryPlansCommand;
        public System.Windows.Input.ICommand GoToSummaryPlansCommand
        {
            get
            {
                return _goToSummaryPlansCommand;
            }
            private set
            {
                if (Equals(_goToSummaryPlansCommand, value))
                {
                    return;
                }

                _goToSummaryPlansCommand = value;

                OnPropertyChanged(nameof(GoToSummaryPlansCommand));
            }
        }

        /// <summary>
        /// Commands are wired and AddValidations runs here, so the rules exist before any Validate
        /// call in SendPremiumUserInfoAsync.
        /// </summary>
        public PremiumProfileViewModel(
            IDialogService dialogService,
            INavigationService navigationService,
            ILoggerService loggerService,
            IUserService userService,
            IPremiumService premiumService,
            IDataBaseOperations databaseService,
            ISettingsService settingsService,
            IPushNotificationsService pushNotificationService,
            ITechnicalHelpService technicalService,
            IAppInfo appInfoService)
            : base(dialogService, navigationService, loggerService)
        {
            _databaseService = databaseService;
            _userService = userService;
            _premiumService = premiumService;
            _settingsService = settingsService;
            _pushNotificationService = pushNotificationService;
            _technicalService = technicalService;
            _appInfoService = appInfoService;

            // The view passes the drain pump picker's selected index, which may be -1 when nothing
            // is selected.
            OnSelectedDrainPumpChangedCommand = new Command<int>((index) =>
            {
                OnDrainPumpChanged(index);
            });

            GoToSummaryPlansCommand = new AsyncCommand(GoToPlans);

            Locator.Instance.Resolve<IApplicationVersion>();
            // The version shown by AppVersion comes from the injected IAppInfo.
            _appVersion = _appInfoService.VersionString;

            AddValidations();
        }

        public override void OnNavigationData(object navigationData)
        {
            // Runs before the base handler, so visibility flags are set from the navigation data
            // before anything else reacts to it.
            SetVisiblesFields(navigationData);

            base.OnNavigationData(navigationData);
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // Data is loaded before the base initialization runs.
            await LoadAsyncData();

            await base.InitializeAsync(navigationData);
        }

        /// <summary>
        /// Fills the pickers first, then the user, then member-only data. The order matters:
        /// SetCountries puts the default country into SelectedCountry, and LoadPremiumProfilData
        /// later overwrites it with the stored country.
        /// </summary>
        private async Task LoadAsyncData()
        {
            IsBusy = true;

            try
            {
                await SetCountries();
                await SetProvinces();
                await LoadUserData();
                // Only members have a stored pool profile and plans to show; other users start
                // with empty pool fields.
                if (_settingsService.IsMemberUser)
                {
                    LoadPremiumProfilData(await _premiumService.GetLocalPremiumProfile());
                    await LoadPlans();
                }
            }
            catch (NotInternetConnectionException ex)
            {
                LoggerService.LogError(ex);
                await ShowNoInternetConnectionErrorMessage(ex.Message);
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex);
                await ShowGenericErrorMessage(Resources.GeneralDialogErrorTitle);
            }
            finally
            {
                // Runs on success and on every caught failure, so the busy indicator is always
                // cleared.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Copies the local user into display properties and into the editable NameToEdit and
        /// EmailToEdit. If GetLocalUser returns null, reading Name throws and LoadAsyncData's
        /// general catch shows the generic error.
        /// </summary>
        private async Task LoadUserData()
        {
            CurrentUser = await _userService.GetLocalUser();

            UserName = CurrentUser.Name;

            NameToEdit.Value = CurrentUser.Name;

            if (_settingsService.IsMemberUser)
            {
                // Members see only their name in the header; other users get it inside the
                // formatted non-member resource text.
                HeaderTitle = CurrentUser.Name;
            }
            else
            {
                HeaderTitle = string.Format(Resources.PremiumProfile_HeaderTitleNonPremiumUser, CurrentUser.Name);

            }

            EmailToEdit.Value = CurrentUser.Email;

            Email = CurrentUser.Email;
        }

        /// <summary>
        /// Decides whether the name and e-mail section shows. With navigation data it shows only
        /// for logged users when IsOnlyPoolData is false; without data it follows IsLoggedUser
        /// alone.
        /// </summary>
        private void SetVisiblesFields(object navigationData)
        {
            if (navigationData != null)
            {
                // Explicit cast: any non-null data of another type throws InvalidCastException.
                // That happens in OnNavigationData, where this class has no catch.
                var navigationValues = (ProfilePremiumNavigation)navigationData;

                IsShowEditUserInfo = IsLoggedUser && !navigationValues.IsOnlyPoolData;

                if (navigationValues.HiddenTabTitle)
                {
                    Title = string.Empty;
                }
            }
            else
            {
                IsShowEditUserInfo = IsLoggedUser;
            }
        }

        /// <summary>
        /// Publishes the country names in database order, which defines the indices seen by
        /// CountriesSelectedIndex, and preselects the default country.
        /// </summary>
        private async Task SetCountries()
        {
            var localCountries = await _databaseService.GetCountriesAsync();

            CountriesSource = localCountries.Select(x => x.Name).ToList();

            SelectedCountry.Value = Constants.DefaultCountryName;
        }

        private async Task SetProvinces()
        {
            var localProvinces = await _databaseService.GetProvincesAsync();

            ProvincesSource = localProvinces.Select(x => x.Name).ToList();
        }

        /// <summary>
        /// Fills the form from a stored profile. Booleans become "Sí" or "No" for the yes/no
        /// pickers, a null country falls back to the default, and a null or empty phone becomes an
        /// empty string.
        /// </summary>
        private void LoadPremiumProfilData(PremiumProfile premiumProfile)
        {
            PoolCapacity.Value = premiumProfile.Capacity.ToString();
            ConstructionYear.Value = premiumProfile.ConstructionYear;
            SelectedHeatPump.Value = GetStringByBool(premiumProfile.HeatPump);
            SelectedLocation.Value = premiumProfile.Location;
            MobilePhone.Value = string.IsNullOrEmpty(premiumProfile.MobilePhone) ? string.Empty : premiumProfile.MobilePhone;
            SelectedPhDispenser.Value = GetStringByBool(premiumProfile.PhDispenser);
            PostalCode.Value = premiumProfile.PostalCode;
            SelectedProvinceInstallation.Value = premiumProfile.ProvinceInstallation;
            SelectedSalineChlorinator.Value = GetStringByBool(premiumProfile.SalineChlorinator);
            SelectedThermalBlanket.Value = GetStringByBool(premiumProfile.ThermalBlanket);
            SelectedWinterCover.Value = GetStringByBool(premiumProfile.WinterCover);
            SelectedCountry.Value = premiumProfile.Country == null ? Constants.DefaultCountryName : premiumProfile.Country;
            // Converts to the comma form used by DrainPumps. Example: 0.75 gives "0.75" and then
            // "0,75", matching the second entry; if the current culture already writes a comma,
            // Replace changes nothing.
            SelectedDrainPump.Value = premiumProfile.DrainPump.ToString().Replace(".", ",");
        }

        /// <summary>
        /// Queries the technical help service for active plans and picks the singular or plural
        /// text. Example: 3 plans give HasActivePlan true, ActivePlansCount 3 and the plural text
        /// formatted with 3; 1 plan uses the singular text.
        /// </summary>
        private async Task LoadPlans()
        {
            HasActivePlan = false;

            var plans = await _technicalService.GetActivePlans();

            if (plans != null && plans.Count > 0)
            {
                HasActivePlan = true;
                ActivePlansCount = plans.Count;
                PlansDetails = ActivePlansCount > 1 ? string.Format(Resources.PremiumProfilePlansCountMany, ActivePlansCount) : string.Format(Resources.PremiumProfilePlansCountSingular, ActivePlansCount);
            }
        }

        /// <summary>
        /// Save flow: validate, build the profile, store it, navigate, then update the push tag.
        /// Any exception along the way, including from navigation or push registration, is logged
        /// and shown as an alert with its message.
        /// </summary>
        private async Task SendPremiumUserInfoAsync()
        {
            IsBusy = true;

            try
            {
                // Validate runs every rule, so all invalid fields show their messages before the
                // single alert below.
                if (Validate())
                {
                    var premiumProfile = CreatePremiumProfile();

                    // Members update both account data and the pool profile and return to the main
                    // view; other users save the pool profile, and the account data when its fields
                    // are shown, and continue to onboarding.
                    if (_settingsService.IsMemberUser)
                    {
                        await _userService.UpdateUserAsync(NameToEdit.Value, EmailToEdit.Value);

                        await _premiumService.UpdatePremiumProfileUserDataAsync(premiumProfile);

                        await GoToMainView();
                    }
                    else
                    {
                        // A user who skipped the first profile sees the name and e-mail fields too.
                        if (IsShowEditUserInfo)
                        {
                            await _userService.UpdateUserAsync(NameToEdit.Value, EmailToEdit.Value);
                        }

                        await _premiumService.SavePremiumProfileUserDataAsync(premiumProfile);

                        await GoToOnBoardingView();
                    }

                    // Runs after navigation has already been started, inside the same try, so a
                    // failure here still reaches the error alert.
                    await UpdatePushNotificationRegistration(premiumProfile);
                }
                else
                {
                    // Shown when any rule fails; nothing is saved and no navigation happens.
                    await DialogService.ShowAlertAsync("Has olvidado incluir algún dato importante... Revisa la ficha y complétala antes de guardar", "Ups!", "OK");
                }
            }
            catch (Exception ex)
            {
                // Cleared here so the busy indicator is gone while the error alert is awaited;
                // finally clears it again.
                IsBusy = false;

                LoggerService.LogError(ex);

                await DialogService.ShowAlertAsync(ex.Message, "Error", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Only profiles in the default country register a tag, and the tag is the installation
        /// province. For other countries the registration is left unchanged.
        /// </summary>
        private async Task UpdatePushNotificationRegistration(PremiumProfile premiumProfile)
        {
            if (premiumProfile.Country == Constants.DefaultCountryName)
            {
                await _pushNotificationService.UpdateRegisterForRemoteNotifictionWithTagAsync(premiumProfile.ProvinceInstallation);
            }
        }

        /// <summary>
        /// Reverses LoadPremiumProfilData: picker texts become booleans through GetBoolByString and
        /// numeric texts are parsed by ConverterUtil. The province is stored empty when provinces
        /// are not available for the chosen country.
        /// </summary>
        private PremiumProfile CreatePremiumProfile()
        {
            return new PremiumProfile()
            {
                Capacity = ConverterUtil.GetStringToDouble(PoolCapacity.Value),
                ConstructionYear = ConstructionYear.Value,
                HeatPump = GetBoolByString(SelectedHeatPump.Value),
                Location = SelectedLocation.Value,
                MobilePhone = MobilePhone.Value,
                PhDispenser = GetBoolByString(SelectedPhDispenser.Value),
                PostalCode = PostalCode.Value,
                ProvinceInstallation = IsProvinceAvailable ? SelectedProvinceInstallation.Value : string.Empty,
                SalineChlorinator = GetBoolByString(SelectedSalineChlorinator.Value),
                ThermalBlanket = GetBoolByString(SelectedThermalBlanket.Value),
                UserId = CurrentUser.UserId,
                WinterCover = GetBoolByString(SelectedWinterCover.Value),
                Country = SelectedCountry.Value,
                DrainPump = ConverterUtil.GetStringToDouble(SelectedDrainPump.Value)
            };
        }

        /// <summary>
        /// Ignores -1, which means no selection, and otherwise shows the additional text for the
        /// chosen index.
        /// </summary>
        private void OnDrainPumpChanged(int index)
        {
            if (index != -1 && DrainPumps != null && DrainPumps.Count > 0)
            {
                IsDrainPumpAdditionalInfoVisible = true;

                DrainPumpAdditionalInfo = GetDrainPumpAdditionalInfo(index);
            }
        }

        private async Task GoToAdvancedUtilities()
        {
            await NavigationService.NavigateToAsync<OnBoardingMemberToolsDetailViewModel>();
        }

        /// <summary>
        /// Sets FirstProfileFinished before navigating, so IsLoggedUser is true on later visits.
        /// RemoveBackStackAsync is awaited only after the onboarding view has been pushed.
        /// </summary>
        private async Task GoToOnBoardingView()
        {
            _settingsService.FirstProfileFinished = true;

            await NavigationService.NavigateToAsync<OnBoardingMemberViewModel>();
            await NavigationService.RemoveBackStackAsync();
        }
        private async Task GoToMainView()
        {
            // Members leaving after a save are also marked as having finished the first profile.
            _settingsService.FirstProfileFinished = true;

            await NavigationService.NavigateToAsync<MainViewModel>();
        }

        /// <summary>
        /// Skip path: marks both the welcome and the first profile as finished without saving any
        /// form data.
        /// </summary>
        private async Task GoToHome()
        {
            _settingsService.WelcomeFinished = true;
            _settingsService.FirstProfileFinished = true;

            await NavigationService.NavigateToAsync<MainViewModel>();
        }

        private async Task GoToPlans()
        {
            await NavigationService.NavigateToAsync<SuscriptionsSummaryViewModel>();
        }

        /// <summary>
        /// Returns a new command on each call, bound to the same skip behaviour as
        /// SkipScreenCommand.
        /// </summary>
        public System.Windows.Input.ICommand RightItemClick()
        {
            return new AsyncCommand(GoToHome);
        }

        private async Task OpenCalculatePoolCapacity()
        {
            // The popup's string result is handed to PoolCapacityCalculated when the popup returns
            // one.
            await NavigationService.NavigateToPopupWithResultAsync<CalculatePoolCapacityViewModel, string>((result) =>
            {
                PoolCapacityCalculated(result);
            });
        }

        private void PoolCapacityCalculated(string calculatedValue)
        {
            // Written as received, without parsing; the non-empty rule and ConverterUtil handle it
            // when saving.
            PoolCapacity.Value = calculatedValue;
        }

        //Validations
        private void AddValidations()
        {
            PoolCapacity.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "La capacidad no debe ser vacía" });

            ConstructionYear.Validations.Add(new IsNotNullOrEmptyRule<int> { ValidationMessage = "El año de construcción no debe ser vacío" });
            ConstructionYear.Validations.Add(new IsYearRule<int> { ValidationMessage = "El año no es válido" });

            NameToEdit.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El nombre de usuario no puede ser vacío" });

            EmailToEdit.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El correo no puede ser vacío" });
            EmailToEdit.Validations.Add(new EmailRule());

            SelectedLocation.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El campo no puede ser vacío" });
            SelectedCountry.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El campo no puede ser vacío" });
            SelectedSalineChlorinator.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El campo no puede ser vacío" });
            SelectedWinterCover.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El campo no puede ser vacío" });
            SelectedThermalBlanket.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El campo no puede ser vacío" });
            SelectedPhDispenser.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El campo no puede ser vacío" });
            SelectedHeatPump.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El campo no puede ser vacío" });
            SelectedDrainPump.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El campo no puede ser vacío" });
            SelectedProvinceInstallation.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El campo no puede ser vacío" });
        }
        /// <summary>
        /// Each field's Validate is stored in its own variable before combining. Joining them
        /// directly with &amp;&amp; would stop at the first failure and leave later fields without
        /// their error messages.
        /// </summary>
        private bool Validate()
        {
            var isValidPoolCapacity = PoolCapacity.Validate();
            var isValidationConstructionYear = ConstructionYear.Validate();
            var isValidCountry = SelectedCountry.Validate();
            var isValidLocation = SelectedLocation.Validate();
            var isValidSalineChlorinator = SelectedSalineChlorinator.Validate();
            var isValidWinterCover = SelectedWinterCover.Validate();
            var isValidThermalBlanket = SelectedThermalBlanket.Validate();
            var isValidPhDispenser = SelectedPhDispenser.Validate();
            var isValidHeatPump = SelectedHeatPump.Validate();
            // The && runs the numeric check only after the non-empty rule passes. A value whose
            // parsed number is below 0.50 fails even though it is not empty.
            var isValidDrainPump = SelectedDrainPump.Validate() && ConverterUtil.GetStringToDouble(SelectedDrainPump.Value) >= 0.50;

            var isValid =
                    isValidPoolCapacity &&
                    isValidationConstructionYear &&
                    isValidLocation &&
                    isValidSalineChlorinator &&
                    isValidWinterCover &&
                    isValidThermalBlanket &&
                    isValidPhDispenser &&
                    isValidHeatPump &&
                    isValidDrainPump &&
                    isValidCountry;

            // The name and e-mail are checked only for users with a finished first profile,
            // matching when those fields can be shown.
            if (IsLoggedUser)
            {
                var isValidName = NameToEdit.Validate();
                var isValidEmail = EmailToEdit.Validate();

                isValid = isValid && isValidName && isValidEmail;
            }

            // The province only counts when the selected country allows provinces; otherwise any
            // stale province value is ignored here and dropped by CreatePremiumProfile.
            if (IsProvinceAvailable)
            {
                var isValidSelectedProvinceInstallation = SelectedProvinceInstallation.Validate();

                isValid &= isValidSelectedProvinceInstallation;
            }

            return isValid;
        }

        /// <summary>
        /// String == compares ordinally, so only the exact text "Sí" gives true. Null, "No" or any
        /// other text gives false, so an unset yes/no field saves as false.
        /// </summary>
        private bool GetBoolByString(string value)
        {
            if (value == "Sí")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Produces the exact entries of YesOrNoSource, so loaded values select an existing picker
        /// item.
        /// </summary>
        private string GetStringByBool(bool value)
        {
            if (value)
            {
                return "Sí";
            }

            return "No";
        }

        /// <summary>
        /// Maps DrainPumps positions to texts: 1 gives the second text, 2 the third, and 0 or any
        /// other index falls back to the first.
        /// </summary>
        private string GetDrainPumpAdditionalInfo(int selectedIndex)
        {
            string info = Resources.PremiumProfileDrainPumpAdditionalInfo1cv;

            if (selectedIndex == 1)
            {
                info = Resources.PremiumProfileDrainPumpAdditionalInfo075cv;
            }
            else if (selectedIndex == 2)
            {
                info = Resources.PremiumProfileDrainPumpAdditionalInfo050cv;
            }

            return info;
        }
    }
}
