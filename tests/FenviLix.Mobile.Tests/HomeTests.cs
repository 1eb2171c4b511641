// Home: the dashboard and the prompts Home.OnAppearing shows (newsletter, review reminder, old-pool advice), the
// review-and-share popup, and the rules (the LocalSettings dates and the user's flags) deciding which prompt shows.
using System;
using System.Net.Http;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.ViewModels.Base;
using FenviLix.Mobile.Views;
using Xunit;

namespace FenviLix.Mobile.Tests
{
    /// <summary>
    /// End-to-end tests of the Home tab and the prompts it opens on appearing. Each test signs up
    /// with a newsletter choice, becomes a member with a pool built in a given year, and reaches
    /// Home. Each time Home appears it runs its checks in a fixed order: the newsletter prompt
    /// first, then the review reminder, then the old-pool advice. A choice made in a prompt is
    /// recorded as a date in LocalSettings or as a flag on the user. Reappear switches tabs so that
    /// the checks run again, and a test sees the next prompt or Home itself. The theory sets those
    /// dates and flags directly through the app's database to reach each branch.
    /// </summary>
    public class HomeTests
    {
        /// <summary>
        /// The store address the review buttons must open, checked as text inside the device
        /// events.
        /// </summary>
        private const string StoreUrl = "https://play.google.com/store/apps/details?id=<ANDROID_PACKAGE_ID>";
        /// <summary>
        /// A pool one year old, too new for the old-pool advice.
        /// </summary>
        private static readonly int RecentPool = DateTime.Now.Year - 1;
        /// <summary>
        /// A pool eleven years old, which triggers the old-pool advice; the expected texts say "11
        /// años".
        /// </summary>
        private static readonly int OldPool = DateTime.Now.Year - 11;

        [Fact]
        public void Home_ShowsNamePoolAndPlans_AndItsEntriesNavigate()
        {
            using var app = new Harness();
            app.SignUp(newsletter: true);
            // The literal userId 1 has to be the user just signed up, because "1 plan activo"
            // below depends on it.
            app.Staff(HttpMethod.Post, "/backoffice/plans", "{\"userId\":1,\"planType\":1}");
            BecomeMemberToHome(app, RecentPool);
            app.Tap("más tarde"); // the review reminder a new user gets first

            Assert.IsType<HomeView>(app.Phone.TopPage);
            Assert.Contains("Hola, Ana Pérez", app.Phone.Screen);
            Assert.Contains("Mi Piscina de 50 m3", app.Phone.Screen);
            Assert.Contains("1 plan activo", app.Phone.Screen);
            // Each entry must open its page, and Back must return to Home so the next entry starts
            // from there.
            foreach (var (entry, page) in new[] { ("Mantenimiento", typeof(AmbHomeView)),
                         ("Análisis del agua", typeof(WaterAnalysisHomeView)), ("Ayuda técnica", typeof(TechnicalHelpView)),
                         ("Mi Piscina", typeof(PremiumProfileView)) })
            {
                app.Tap(entry);
                Assert.IsType(page, app.Phone.TopPage);
                app.Phone.Back();
                Assert.IsType<HomeView>(app.Phone.TopPage);
            }
        }

        [Fact]
        public void NewsletterPrompt_Confirm_ReachesBackOffice()
        {
            using var app = new Harness();
            // Signing up without the newsletter makes Home show the newsletter prompt first.
            app.SignUp(newsletter: false);
            BecomeMemberToHome(app, RecentPool);
            Assert.IsType<NewsletterConfirmationView>(app.Phone.TopPage);

            app.Tap("Sí, quiero recibirlas");

            Assert.IsType<HomeView>(app.Phone.TopPage);
            // Accepting sets the user's newsletter flag on the back office.
            Assert.Contains("\"newsletterAccepted\":true", app.Staff(HttpMethod.Get, "/backoffice/users"));
        }

        [Fact]
        public void NewsletterPrompt_Deny_RecordsTheDecision_SoHomeShowsTheNextPrompt()
        {
            using var app = new Harness();
            app.SignUp(newsletter: false);
            BecomeMemberToHome(app, RecentPool);

            app.Tap("No, gracias");
            // When Home runs its checks again, the recently recorded refusal skips the newsletter
            // prompt and leads to the review reminder.
            Reappear(app);

            Assert.IsType<ReviewReminderView>(app.Phone.TopPage);
            Assert.Contains("\"newsletterAccepted\":false", app.Staff(HttpMethod.Get, "/backoffice/users"));
        }

        [Fact]
        public void ReviewReminder_Review_OpensTheStore_AndReachesBackOffice()
        {
            using var app = new Harness();
            // Accepting the newsletter at sign-up skips that prompt, so the review reminder comes
            // first.
            app.SignUp(newsletter: true);
            BecomeMemberToHome(app, RecentPool);
            Assert.IsType<ReviewReminderView>(app.Phone.TopPage);

            app.Tap("Valorar la app");

            // The device events are joined into one text so the store address can be found with a
            // substring check.
            Assert.Contains($"opened {StoreUrl}", string.Join("\n", app.Phone.DeviceEvents));
            Assert.IsType<HomeView>(app.Phone.TopPage);
            Assert.Contains("\"reviewedApp\":true", app.Staff(HttpMethod.Get, "/backoffice/users"));
        }

        [Fact]
        public void ReviewReminder_RemindLater_RecordsTheDate_SoItDoesNotShowAgain()
        {
            using var app = new Harness();
            app.SignUp(newsletter: true);
            BecomeMemberToHome(app, RecentPool);

            app.Tap("Recuérdamelo más tarde");
            Reappear(app);

            Assert.IsType<HomeView>(app.Phone.TopPage);
            // The postponement is stored locally as the date of the last review decision.
            Assert.NotNull(app.Phone.Wait(Database().GetLocalSettingsAsync()).LastDateReviewAppDecision);
        }

        [Fact]
        public void ReviewAndShare_ShareOpensTheSheet_AndReviewTheStore()
        {
            using var app = new Harness();
            app.SignUp(newsletter: true);
            BecomeMemberToHome(app, RecentPool);
            // The review reminder a new user gets first must be dismissed before the dashboard can
            // be used.
            app.Tap("más tarde");

            app.Tap("Valorar y compartir");
            Assert.IsType<ShareAndReviewView>(app.Phone.TopPage);
            app.Tap("Recomienda la APP");

            Assert.Contains("Share sheet: Descarga FenviLix", string.Join("\n", app.Phone.DeviceEvents));
            Assert.Contains("\"sharedApp\":true", app.Staff(HttpMethod.Get, "/backoffice/users"));

            app.Tap("Valorar y compartir");
            // The "button" kind picks the popup's button over any other element with the same
            // text.
            app.Tap("Valorar la app", "button");

            Assert.Contains($"opened {StoreUrl}", string.Join("\n", app.Phone.DeviceEvents));
            Assert.IsType<HomeView>(app.Phone.TopPage);
        }

        [Fact]
        public void OldPoolAdvice_ShowsThePoolsAge_AndLeadsToPoolServices()
        {
            using var app = new Harness();
            app.SignUp(newsletter: true);
            BecomeMemberToHome(app, OldPool);
            // Postponing the review reminder records its date, so when Home appears again the
            // old-pool advice is next.
            app.Tap("más tarde");
            Reappear(app);

            Assert.IsType<OwnersWithOldPoolsMessageView>(app.Phone.TopPage);
            // The age is the current year minus the build year, here always 11.
            Assert.Contains($"Ana Pérez, tu piscina ya tiene 11 años (es de {OldPool}).", app.Phone.Screen);
            app.Tap("Quiero saber más");

            Assert.IsType<OwnerWithOldPoolsView>(app.Phone.TopPage);
            Assert.Contains("Ana Pérez, estas son nuestras recomendaciones", app.Phone.Screen);
            Assert.Contains($"Tu piscina tiene 11 años (se construyó en {OldPool}). Con el clima de Madrid", app.Phone.Screen);
            app.Tap("Solicitar una revisión");

            Assert.IsType<PoolServicesPage>(app.Phone.TopPage);
        }

        [Fact]
        public void OldPoolAdvice_Postpone_RecordsTheDate_SoItDoesNotShowAgain()
        {
            using var app = new Harness();
            app.SignUp(newsletter: true);
            BecomeMemberToHome(app, OldPool);
            app.Tap("más tarde");
            Reappear(app);

            // Postponing records the old-pool decision date, so the advice is not shown again when
            // Home reappears.
            app.Tap("Recordármelo más tarde");
            Reappear(app);

            Assert.IsType<HomeView>(app.Phone.TopPage);
        }

        // Which prompt Home shows, from the user's newsletter flag and the LocalSettings dates (days ago; null = never
        // decided), set through the app's database; each case takes a different branch of the three checks.
        [Theory]
        [InlineData(false, 3, null, false, null, typeof(ReviewReminderView))]              // newsletter decided < 7 days ago; review never
        [InlineData(false, 8, 1, false, null, typeof(NewsletterConfirmationView))]         // newsletter decided > 7 days ago
        [InlineData(true, null, 31, false, null, typeof(ReviewReminderView))]             // newsletter accepted; review > 30 days ago
        [InlineData(true, null, 29, true, null, typeof(OwnersWithOldPoolsMessageView))]   // review < 30 days ago; old pool never decided
        [InlineData(true, null, 29, true, 89, typeof(HomeView))]                          // old pool decided < 90 days ago
        [InlineData(true, null, 29, true, 91, typeof(OwnersWithOldPoolsMessageView))]     // old pool decided > 90 days ago
        [InlineData(true, null, 29, false, null, typeof(HomeView))]                       // pool not old
        public void HomePrompt_ShowsByTheRules(bool newsletterAccepted, int? newsletterDaysAgo, int? reviewDaysAgo,
            bool oldPool, int? oldPoolDaysAgo, Type expected)
        {
            // Signing up without the newsletter and refusing the prompt leads to Home; the test
            // then overwrites the state that the refusal left.
            using var app = new Harness();
            app.SignUp(newsletter: false);
            BecomeMemberToHome(app, oldPool ? OldPool : RecentPool);
            app.Tap("No, gracias");

            // The user and the settings are read, changed and saved back through the app's own
            // database, so Reappear's checks see exactly these values.
            var database = Database();
            var user = app.Phone.Wait(database.GetUserAsync());
            user.NewsletterAccepted = newsletterAccepted;
            app.Phone.Wait(database.SaveOrUpdateUserAsync(user));
            var settings = app.Phone.Wait(database.GetLocalSettingsAsync());
            settings.LastDateNewsletterUserDecision = DaysAgo(newsletterDaysAgo);
            settings.LastDateReviewAppDecision = DaysAgo(reviewDaysAgo);
            settings.LastOwnerWithOldPoolAppDecision = DaysAgo(oldPoolDaysAgo);
            app.Phone.Wait(database.SaveLocalSettingAsync(settings));
            // Example: accepted newsletter, review 29 days ago, old pool, old-pool decision never
            // made. The newsletter is skipped, the review is within 30 days, and the advice shows.
            Reappear(app);

            Assert.IsType(expected, app.Phone.TopPage);
        }

        /// <summary>
        /// Null stays null, meaning never decided; 3 becomes now minus three days in local time.
        /// </summary>
        private static DateTimeOffset? DaysAgo(int? days) => days.HasValue ? DateTimeOffset.Now.AddDays(-days.Value) : (DateTimeOffset?)null;

        /// <summary>
        /// Resolved on each call from the Locator, which the harness has already set up.
        /// </summary>
        private static IDataBaseOperations Database() => Locator.Instance.Resolve<IDataBaseOperations>();


        /// <summary>From Welcome, fills the member profile (pool built in <paramref name="year"/>) and goes on to Home.</summary>
        private static void BecomeMemberToHome(Harness app, int year)
        {
            // BecomeMember fills the member profile; Continuar then leads on to Home.
            app.BecomeMember(year);
            app.Tap("Continuar");
        }

        /// <summary>Home appears again: another tab, then back to Inicio.</summary>
        private static void Reappear(Harness app)
        {
            // Tab 1 is Inicio; leaving it for tab 2 and coming back makes Home appear again.
            app.Phone.Tab(2);
            app.Phone.Tab(1);
        }
    }
}
