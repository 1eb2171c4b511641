/*
 * Checks what the Android head adds around the shared app. It covers the page and view model at
 * launch, the Firebase token in settings, push registration with tags in the back office, and
 * posting and opening notifications. It also covers launch extras, analytics events and the
 * manifest version. AndroidSystem is static platform state that the tests read and set directly,
 * and Locator.Instance gives the app's services once Harness has started it. Tests that change
 * process-wide state (the device token, HttpClient.DefaultProxy) put it back in finally, since all
 * tests share the process one at a time.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Android.Host;
using Android.OS;
using FenviLix.Mobile.Services.Navigation;
using FenviLix.Mobile.Services.Settings;
using FenviLix.Mobile.ViewModels;
using FenviLix.Mobile.ViewModels.Base;
using FenviLix.Mobile.Views;
using Microsoft.AppCenter;
using Xunit;

namespace FenviLix.Mobile.Tests
{
    public class AndroidHeadTests
    {
        [Fact]
        public void Launch_WithNobodySignedIn_ShowsLogin()
        {
            using var app = new Harness();

            var page = Assert.IsType<LoginView>(app.Phone.TopPage);
            Assert.IsType<LoginViewModel>(page.BindingContext);
        }

        [Fact]
        public void Launch_StoresFirebaseTokenInSettings()
        {
            using var app = new Harness();

            var settings = Locator.Instance.Resolve<ISettingsService>();
            // The token is copied into settings during launch, so no sign-in is needed to see it.
            Assert.Equal(AndroidSystem.DeviceToken, settings.DeviceToken);
        }

        [Fact]
        public void MemberInSpain_RegistersDeviceWithProvinceTag()
        {
            using var app = new Harness();
            app.SignUp();
            // Province 31 is the one whose tag comes out as Madrid; the tags list has "default"
            // first and the province second.
            app.BecomeMember(province: 31);

            var registrations = app.Staff(HttpMethod.Get, "/backoffice/registrations");
            Assert.Contains($"\"handle\":\"{AndroidSystem.DeviceToken}\"", registrations);
            Assert.Contains("\"tags\":[\"default\",\"Madrid\"]", registrations);
        }

        [Fact]
        public void PushMessage_IsShownAsNotification()
        {
            using var app = new Harness();

            // Exactly one notification is posted, carrying the message's title and text, and the
            // post is also logged in DeviceEvents.
            app.Phone.Push("Alerta de lluvia", "Mañana lloverá en Madrid");

            var posted = Assert.Single(AndroidSystem.Notifications);
            Assert.Equal("Alerta de lluvia", posted.Title);
            Assert.Equal("Mañana lloverá en Madrid", posted.Text);
            Assert.Contains("Notification posted: Alerta de lluvia - Mañana lloverá en Madrid", app.Phone.DeviceEvents);
        }

        [Fact]
        public void OpeningNotification_ShowsNotificationsTab()
        {
            using var app = new Harness();
            app.SignUpToHome();
            app.Phone.Push("Alerta de lluvia", "Mañana lloverá");

            // The notifications page's parent is MainView, so it opens as a tab of the main page
            // rather than as a page of its own.
            app.Phone.OpenNotification();

            Assert.IsType<NotificationsView>(app.Phone.TopPage);
            Assert.IsType<MainView>(app.Phone.TopPage.Parent);
        }

        // A message Firebase shows itself (app in background) opens the launcher activity with the message's data as
        // extras, not the app's own HasNotification: any extras start on the notifications tab.
        [Fact]
        public void ColdStartWithAnyExtras_ShowsNotificationsTab()
        {
            using var app = new Harness();
            app.SignUpToHome();
            var extras = new Bundle();
            extras.PutString("google.message_id", "0:1234");

            // The bundle holds only google.message_id and no HasNotification, so this relaunch
            // tests the any-extras rule.
            AndroidSystem.Launch(typeof(Droid.MainActivity).Assembly, extras);
            app.Phone.Refresh();

            Assert.IsType<NotificationsView>(app.Phone.TopPage);
            Assert.IsType<MainView>(app.Phone.TopPage.Parent);
        }

        [Fact]
        public void Analytics_RecordsNavigationAndPoolProperties()
        {
            using var app = new Harness();
            app.SignUp();
            app.BecomeMember();

            // Joining each Navigation event's ViewModel and View gives the exact path, in order,
            // from splash through Login, Welcome and the profile to the member onboarding.
            var views = AndroidSystem.AnalyticsEvents.Where(e => e.Key == "Navigation").Select(e => e.Value["ViewModel"] + "/" + e.Value["View"]);
            Assert.Equal(new[] { "ExtendedSplashViewModel/ExtendedSplashView", "LoginViewModel/LoginView", "WelcomeViewModel/WelcomeView",
                "PremiumProfileViewModel/PremiumProfileView", "OnBoardingMemberViewModel/OnBoardingMemberView" }, views);
            // The user properties mirror the saved pool: 50 as typed by SaveProfile, and Madrid
            // from province 31.
            Assert.Equal("50", AndroidSystem.AnalyticsUserProperties["POOL_CAPACITY"]);
            Assert.Equal("Madrid", AndroidSystem.AnalyticsUserProperties["POOL_PROVINCE"]);
        }

        [Fact]
        public void Profile_ShowsManifestVersion()
        {
            using var app = new Harness();
            app.SignUp();

            app.Tap("Completar mi perfil");

            Assert.IsType<PremiumProfileView>(app.Phone.TopPage);
            // The version is shown as "v 1.0" followed by a line break.
            Assert.Contains("v 1.0\n", app.Phone.Screen);
        }

        // Rules: no Firebase token means no registration (the missing token is reported to App Center); the next start that
        // has one registers (EnsureRegistration, no registration id stored yet).
        [Fact]
        public void PushRegistration_WaitsForADeviceToken()
        {
            // AppCenter.Records is static and keeps earlier tests' entries, so only the records
            // added from here on are searched.
            var recorded = AppCenter.Records.Count;
            AndroidSystem.DeviceToken = "";
            try
            {
                using var app = new Harness();
                app.SignUp();

                // Sign-up still completes without a token; only the registration is left out.
                Assert.IsType<WelcomeView>(app.Phone.TopPage);
                Assert.Equal("[]", app.Staff(HttpMethod.Get, "/backoffice/registrations"));
                Assert.Contains(AppCenter.Records.Skip(recorded), r => r.Contains("[PushNotification] Empty DeviceToken"));

                AndroidSystem.DeviceToken = "fcm-late-token";
                // Now a token is set and no registration id is stored, so the next start
                // registers.
                app.Restart();

                Assert.Contains("\"handle\":\"fcm-late-token\"", app.Staff(HttpMethod.Get, "/backoffice/registrations"));
            }
            finally
            {
                // The token is reset whatever the outcome, because the static value is seen by the
                // next tests.
                AndroidSystem.DeviceToken = null;
            }
        }

        // A create-or-update that fails (no network just then) keeps no registration id, so the next start registers.
        [Fact]
        public void PushRegistration_FailedCreateIsRetriedAtNextStart()
        {
            var proxy = HttpClient.DefaultProxy;
            // DefaultProxy is process-wide, so it is restored in finally.
            HttpClient.DefaultProxy = new FailOnce("CreateOrUpdateRegistrationId");
            try
            {
                using var app = new Harness();
                app.SignUp();
                // No tags are listed, because the failed create-or-update stored nothing.
                Assert.DoesNotContain("\"tags\"", app.Staff(HttpMethod.Get, "/backoffice/registrations"));

                app.Restart();

                Assert.Contains("\"tags\":[\"default\"]", app.Staff(HttpMethod.Get, "/backoffice/registrations"));
            }
            finally
            {
                HttpClient.DefaultProxy = proxy;
            }
        }

        // Opening Login (as a start does when the back office no longer knows the user) clears the local profile,
        // and with it the device's registration.
        [Fact]
        public void Login_UnregistersTheDevice()
        {
            using var app = new Harness();
            app.SignUp();
            Assert.Contains(AndroidSystem.DeviceToken, app.Staff(HttpMethod.Get, "/backoffice/registrations"));

            // Wait blocks until the navigation task finishes, so the listing below is read after
            // the unregister.
            app.Phone.Wait(Locator.Instance.Resolve<INavigationService>().NavigateToAsync<LoginViewModel>());

            Assert.IsType<LoginView>(app.Phone.TopPage);
            Assert.Equal("[]", app.Staff(HttpMethod.Get, "/backoffice/registrations"));
        }

        /// <summary>The network fails the first request whose path holds <c>path</c>; everything else goes through.</summary>
        private sealed class FailOnce : IWebProxy
        {
            private readonly string _path;
            private bool _failed;

            public FailOnce(string path) => _path = path;

            public ICredentials Credentials { get; set; }

            /// <summary>
            /// This runs only for a request that is not bypassed, the first one whose path holds
            /// _path. Setting _failed makes every later request bypass the proxy, and the .invalid
            /// host never resolves, so this one request fails.
            /// </summary>
            public Uri GetProxy(Uri destination)
            {
                _failed = true;
                return new Uri("http://offline.invalid");
            }

            /// <summary>
            /// A request goes straight to its host when its path lacks _path or when the one
            /// failure has already happened.
            /// </summary>
            public bool IsBypassed(Uri host) => _failed || !host.AbsolutePath.Contains(_path);
        }
    }
}
