// The request layer's answers as the user meets them (RequestService.HandleResponse): a 400's text shown as the
// alert, a 404 on the pool profile at sign-in making the user a non-member, and no network at all.
using System.Linq;
using System.Net.Http;
using FenviLix.Mobile.Views;
using Microsoft.AppCenter;
using Xamarin.Forms.Internals;
using Xunit;

namespace FenviLix.Mobile.Tests
{
    public class RequestTests
    {
        [Fact]
        public void BadRequest_MemberTakesAnotherUsersEmail_SeesTheBackOfficeText()
        {
            using var app = new Harness();
            // Berta is registered before Ana, so taking her email on the profile page makes the
            // back office answer 400.
            RegisteredElsewhere(app, "Berta Gil", "berta@example.com");
            app.SignUp();
            app.BecomeMember();
            app.Tap("Continuar");
            app.Tap("No, gracias");
            app.Phone.Tab(4);

            app.Type("tucorreo@", "berta@example.com");
            app.Tap("Guardar");

            var alert = Assert.IsType<AlertArguments>(Assert.Single(app.Phone.Dialogs));
            Assert.Equal("Ya existe un usuario con ese email.", alert.Message);
            // The refused save leaves Ana's stored email unchanged in the back office.
            Assert.Contains("ana@example.com", app.Staff(HttpMethod.Get, "/backoffice/users"));
        }

        [Fact]
        public void NotFound_NoPoolProfileAtSignIn_SignsInAsNonMember()
        {
            using var app = new Harness();
            // Ana exists with no pool profile, so the profile lookup at sign-in answers 404.
            RegisteredElsewhere(app, "Ana Pérez", "ana@example.com");
            // AppCenter.Records is static and outlives earlier tests, so counting it first lets
            // the last assertion look only at what this sign-in logged.
            var records = AppCenter.Records.Count;

            app.SignUp();
            // Signing in as an existing user skips Welcome; only the newsletter prompt is left.
            app.Tap("No, gracias");

            Assert.IsType<HomeView>(app.Phone.TopPage);
            Assert.Contains("¿Aún no eres socio?", app.Phone.Screen);
            // The 404 counts as a non-member answer and logs no AppCenter error.
            Assert.DoesNotContain(AppCenter.Records.Skip(records), r => r.StartsWith("AppCenter error"));
        }

        [Fact]
        public void Offline_SignInShowsTheErrorAlert_AndWorksOnceOnline()
        {
            using var app = new Harness();
            app.Phone.Offline();

            app.SignUp();

            var alert = Assert.IsType<AlertArguments>(Assert.Single(app.Phone.Dialogs));
            Assert.Equal("Ha ocurrido un error", alert.Title);
            Assert.IsType<LoginView>(app.Phone.TopPage);

            // The typed name, email and terms box stay on the Login page after the alert closes,
            // so tapping ENTRAR alone retries the sign-in.
            app.Phone.Answer(alert.Cancel);
            app.Phone.Online();
            app.Tap("ENTRAR");
            Assert.IsType<WelcomeView>(app.Phone.TopPage);
        }

        /// <summary>A user who signed up on another phone (the app's own sign-up route).</summary>
        private static void RegisteredElsewhere(Harness app, string name, string email) =>
            app.Staff(HttpMethod.Post, "/api/user", $"{{\"name\":\"{name}\",\"email\":\"{email}\"}}");
    }
}
