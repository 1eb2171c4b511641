/*
 * Drives the app end to end through Harness for sign-up, sign-in, profile editing and start
 * routing. Each test taps and types on screen text, then checks the phone and the back office. On
 * the phone it reads the page on top, the screen text, device events or dialogs; on the back
 * office it reads the staff listings of what the server stored. Each Harness hosts its own fresh
 * back office, so a users listing of "[]" means no user was created. Tests that restart or swap
 * the phone rely on the personal folder (Phone.Home) for local state and on the back office's URL
 * for server state.
 */
using System.Net.Http;
using FenviLix.Mobile.Views;
using Phone;
using Xamarin.Forms.Internals;
using Xunit;

namespace FenviLix.Mobile.Tests
{
    public class AccountTests
    {
        [Fact]
        public void SignUp_NewUser_ShowsWelcome_AndBackofficeHasTheUser()
        {
            using var app = new Harness();

            app.SignUp("Ana Pérez", "ana@example.com");

            Assert.IsType<WelcomeView>(app.Phone.TopPage);
            // The staff listing is raw JSON, so this check needs the name and the e-mail side by
            // side, in that order, inside the user's object.
            Assert.Contains("\"name\":\"Ana Pérez\",\"email\":\"ana@example.com\"", app.Staff(HttpMethod.Get, "/backoffice/users"));
        }

        [Fact]
        public void SignIn_KnownEmailOnAFreshPhone_RestoresUserAndPool()
        {
            using var app = new Harness();
            app.SignUp("Ana Pérez", "ana@example.com");
            app.BecomeMember();
            // Once the first phone is closed, only the back office still holds the account; the
            // new phone below starts with a null home, so it has a fresh personal folder.
            app.Phone.Dispose();

            using var phone = PhoneDevice.Start(null, app.Url);
            // Only "Ana" is typed, yet the greeting checked below says "Ana Pérez", and the pool
            // BecomeMember saved comes back too: both are restored from the back office by e-mail.
            phone.Type(phone.Find("Escribe tu nombre").Number, "Ana");
            phone.Type(phone.Find("tucorreo@").Number, "ana@example.com");
            // The first unchecked box is the terms box, as in Harness.SignUp; after ENTRAR, "No,
            // gracias" answers the prompt that follows.
            phone.Tap(phone.Find("[ ]", "checkbox").Number);
            phone.Tap(phone.Find("ENTRAR").Number);
            phone.Tap(phone.Find("No, gracias").Number);

            Assert.IsType<HomeView>(phone.TopPage);
            Assert.Contains("Hola, Ana Pérez", phone.Screen);
            Assert.Contains("Mi Piscina de 50 m3.", phone.Screen);
        }

        [Fact]
        public void LegalNotice_OpensFromLogin_AndCloses()
        {
            using var app = new Harness();

            app.Tap("aviso legal");
            Assert.IsType<LegalWarningView>(app.Phone.TopPage);
            // The web view's load and its result are logged in DeviceEvents, so this one check
            // covers both the URL and a successful load.
            Assert.Contains("web view loaded https://www.aquacare.example/aviso-legal/ (Success)", app.Phone.DeviceEvents);

            // The close button is found by its image name; closing pops back to Login.
            app.Tap("ic_close");
            Assert.IsType<LoginView>(app.Phone.TopPage);
        }

        [Fact]
        public void Welcome_GreetsByName_AndSkipGoesHome()
        {
            using var app = new Harness();
            app.SignUp("Ana Pérez");
            Assert.Contains("Ana Pérez", app.Phone.Screen);

            // "Ahora no" skips the member profile and "No, gracias" the next prompt, the same two
            // taps SignUpToHome makes.
            app.Tap("Ahora no");
            app.Tap("No, gracias");

            Assert.IsType<HomeView>(app.Phone.TopPage);
        }

        [Fact]
        public void BecomeMember_SavesPoolData_AndShowsOnboarding()
        {
            using var app = new Harness();
            app.SignUp();

            app.BecomeMember();

            Assert.IsType<OnBoardingMemberView>(app.Phone.TopPage);
            // Saving the profile sets the user's isPremium to true; the theory below expects false
            // when the save is refused.
            Assert.Contains("\"isPremium\":true", app.Staff(HttpMethod.Get, "/backoffice/users"));
        }

        [Fact]
        public void EditProfile_UpdatesBackoffice_AndTheNameTheTechnicianGets()
        {
            using var app = new Harness();
            app.SignUp("Ana Pérez", "ana@example.com");
            app.BecomeMember();
            app.Tap("Continuar");
            app.Tap("No, gracias");
            // Tab 4 opens the profile form that is edited below.
            app.Phone.Tab(4);

            app.Type("Tu nombre", "Ana Gómez");
            app.Type("tucorreo@", "ana.gomez@example.com");
            app.Tap("Guardar");

            Assert.Contains("\"name\":\"Ana Gómez\",\"email\":\"ana.gomez@example.com\"", app.Staff(HttpMethod.Get, "/backoffice/users"));
            // The plan is created by a staff call, not from the app; after that, the WhatsApp
            // request on tab 2 is checked for the edited name.
            app.Staff(HttpMethod.Post, "/backoffice/plans", "{\"userId\":1,\"planType\":2}");
            app.Tap("más tarde");
            app.Phone.Tab(2);
            app.Tap("videollamada");
            app.Tap("Solicitar por WhatsApp");
            // The request leaves the app as a URI logged in DeviceEvents, so the greeting is
            // matched in percent-encoded form; finding "Ana Gómez" shows the edit reached the
            // message.
            Assert.Contains(app.Phone.DeviceEvents, e => e.Contains(System.Uri.EscapeDataString("Hola mi nombre es: Ana Gómez,")));
        }

        // A user who skipped the first profile and completes it from the profile tab keeps the name typed there.
        [Fact]
        public void EditProfile_AfterSkippingTheFirstProfile_SavesTheNewName()
        {
            using var app = new Harness();
            app.SignUpToHome();
            app.Phone.Tab(4);

            app.Type("Tu nombre", "Ana Gómez");
            // SaveProfile fills the rest of the pool data; reaching the member onboarding shows
            // the save went through with the name typed on this tab.
            app.SaveProfile();

            Assert.IsType<OnBoardingMemberView>(app.Phone.TopPage);
            Assert.Contains("\"name\":\"Ana Gómez\"", app.Staff(HttpMethod.Get, "/backoffice/users"));
        }

        [Fact]
        public void NonMemberUpsell_NotNowCloses_CompleteOpensProfile()
        {
            using var app = new Harness();
            app.SignUp();
            app.Tap("Ahora no");
            app.Tap("No, gracias");

            app.Tap("Análisis del agua");
            // Water analysis shows the upsell to a user without a profile: "Ahora no" returns Home
            // and "Completar perfil" opens the profile form.
            Assert.IsType<NonPremiumUserMessageView>(app.Phone.TopPage);
            app.Tap("Ahora no");
            Assert.IsType<HomeView>(app.Phone.TopPage);

            app.Tap("Análisis del agua");
            app.Tap("Completar perfil");
            Assert.IsType<PremiumProfileView>(app.Phone.TopPage);
        }

        // Rules of Login: an empty name and an invalid e-mail block the sign-in, each field with its own message;
        // without the terms the terms popup asks for them, and accepting ticks the box.
        [Fact]
        public void SignIn_EmptyNameAndInvalidEmail_AreBlockedWithTheirMessages()
        {
            using var app = new Harness();

            // Both fields fail at once and each shows its own message, so one failing field does
            // not hide the other.
            app.SignUp(name: "", email: "ana@example");

            Assert.IsType<LoginView>(app.Phone.TopPage);
            Assert.Contains("Username should not be empty", app.Phone.Screen);
            Assert.Contains("El email no es válido", app.Phone.Screen);
            Assert.Equal("[]", app.Staff(HttpMethod.Get, "/backoffice/users"));
        }

        [Fact]
        public void SignIn_WithoutTerms_AsksForThem()
        {
            using var app = new Harness();
            app.Type("Escribe tu nombre", "Ana Pérez");
            app.Type("tucorreo@", "ana@example.com");

            app.Tap("ENTRAR");
            Assert.IsType<TermsAndConditionsPopupView>(app.Phone.TopPage);
            Assert.Equal("[]", app.Staff(HttpMethod.Get, "/backoffice/users"));

            app.Tap("Aceptar");
            // Matching on "[" finds the checkbox in either state, so its text can be read after
            // accepting the popup.
            Assert.Contains("[x]", app.Phone.Find("[", "checkbox").Text);
            app.Tap("ENTRAR");
            Assert.IsType<WelcomeView>(app.Phone.TopPage);
        }

        // Rules of the member profile: the year (IsYearRule), every picker required, the province required in
        // España only.
        [Theory]
        [InlineData("1400", 0, 31, 1, false)]
        [InlineData("2015", 0, 31, -1, false)]
        [InlineData("2015", 0, -1, 1, false)]
        [InlineData("2015", 2, -1, 1, true)]
        public void MemberProfile_SavesOnlyValidData(string year, int country, int province, int heatPump, bool saves)
        {
            // The rows fail, in turn, on a year of 1400, on an unanswered heat-pump picker and on
            // country 0 without a province; country 2 without a province saves.
            using var app = new Harness();
            app.SignUp();
            app.Tap("Completar mi perfil");
            app.Type("Ej.: 50", "50");
            app.Type("Ej.: 2005", year);
            app.Pick("Exterior o interior", 0);
            app.Pick("Selecciona tu país", country);
            // A negative index leaves that picker untouched, so the row tests a required answer
            // left empty.
            if (province >= 0)
                app.Pick("Selecciona tu provincia", province);
            foreach (var question in new[] { "clorador", "manta", "cubierta", "dosificador" })
                app.Pick(question, 1);
            if (heatPump >= 0)
                app.Pick("bomba de calor", heatPump);
            app.Pick("Selecciona la potencia", 0);

            app.Tap("Guardar");

            if (saves)
            {
                Assert.IsType<OnBoardingMemberView>(app.Phone.TopPage);
                Assert.Contains("\"isPremium\":true", app.Staff(HttpMethod.Get, "/backoffice/users"));
            }
            else
            {
                // Assert.Single requires exactly one dialog on refusal, an alert titled "Ups!",
                // and the user stays non-premium.
                var alert = Assert.IsType<AlertArguments>(Assert.Single(app.Phone.Dialogs));
                Assert.Equal("Ups!", alert.Title);
                Assert.Contains("\"isPremium\":false", app.Staff(HttpMethod.Get, "/backoffice/users"));
            }
        }

        // The capacity calculator (from the profile) takes numbers only (IsDoubleValue): a word keeps it open without
        // a result or an error; numbers fill the capacity.
        [Fact]
        public void CapacityCalculator_TakesNumbersOnly()
        {
            using var app = new Harness();
            app.SignUp();
            app.Tap("Completar mi perfil");
            app.Tap("Calcúlala aquí");
            app.Type("Ej.: 8", "10");
            app.Type("Ej.: 4", "cinco");
            app.Type("Ej.: 1,5", "2");

            // "cinco" is not a number, so Calcular does nothing: the calculator stays on top and
            // no dialog opens.
            app.Tap("Calcular");
            Assert.IsType<CalculatePoolCapacityView>(app.Phone.TopPage);
            Assert.Empty(app.Phone.Dialogs);

            // With 10, 5 and 2 the result is 10 × 5 × 2 = 100; the calculator closes back to the
            // profile and writes 100 into the capacity entry.
            app.Type("Ej.: 4", "5");
            app.Tap("Calcular");
            Assert.IsType<PremiumProfileView>(app.Phone.TopPage);
            Assert.Contains("entry \"Ej.: 50\" = \"100\"", app.Phone.Screen);
        }

        // Start routing: a signed-in user the back office knows gets the main page (Home tab) on the next start;
        // one it does not know (a fresh back office, same phone) gets Login.
        [Fact]
        public void Start_KnownUserGoesHome_UnknownUserToLogin()
        {
            string home;
            using (var app = new Harness())
            {
                app.SignUp();
                app.Tap("Ahora no");
                app.Tap("No, gracias");
                // The personal folder is saved before this harness is disposed, so the second
                // harness can start a phone on it.
                home = app.Phone.Home;

                // Restart keeps both the folder and this back office, so the user is known and,
                // once "más tarde" is dismissed, the start lands on Home.
                app.Restart();
                app.Tap("más tarde");
                Assert.IsType<HomeView>(app.Phone.TopPage);
            }

            // The new harness brings a new, empty back office; the user stored on the phone is
            // unknown there, so the start goes to Login.
            using var other = new Harness(home);
            Assert.IsType<LoginView>(other.Phone.TopPage);
        }
    }
}
