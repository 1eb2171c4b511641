// The technical-help tab and what it leads to: the scheduled-attendance plan information, the technician video call
// over WhatsApp, pool services and a quote request, the shop and its vouchers, and my subscriptions.
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using FenviLix.Mobile.Models.Enums;
using FenviLix.Mobile.Views;
using FenviLix.Mobile.Views.TechnicalHelp;
using Xamarin.Forms;
using Xunit;

namespace FenviLix.Mobile.Tests
{
    /// <summary>
    /// End-to-end tests of the technical-help tab (tab 2) and the pages reached from it. Each test
    /// drives its own Harness: it signs up, grants technical plans through the back office when a
    /// test needs them, then taps through the app and asserts on the top page, the screen text, the
    /// browser or launcher events on the device, and the JSON recorded by the back office. Whether
    /// the user has a plan decides which page the video-call entry opens: the plan information
    /// without one, the WhatsApp contact page with one.
    /// </summary>
    public class TechnicalHelpTests
    {
        /// <summary>
        /// The comparison page the plan info's compare button must open, matched with EndsWith.
        /// </summary>
        private const string ComparePlans = "https://www.fenvilix.es/asistencia-tecnica-y-ayuda/";

        [Fact]
        public void Hub_EntriesLeadToBoardContactShopServicesAndProfile()
        {
            using var app = new Harness();
            app.SignUpToHome();
            app.Phone.Tab(2);
            Assert.IsType<TechnicalHelpView>(app.Phone.TopPage);

            // Each hub entry's text and the page type it must open.
            var entries = new (string text, Type page)[]
            {
                ("Tablón de Ayuda", typeof(HelpBoardPage)),
                ("Asistencia por videollamada", typeof(ScheduledAttendancePlanInfoPage)),
                ("Tienda", typeof(ProductsShopPage)),
                ("Servicios para tu piscina", typeof(PoolServicesPage)),
                ("Completar mi perfil", typeof(PremiumProfileView)),
            };
            // Back returns to the hub after each entry, so every entry is tapped from the same
            // page.
            foreach (var (text, page) in entries)
            {
                app.Tap(text);
                Assert.IsType(page, app.Phone.TopPage);
                app.Phone.Back();
                Assert.IsType<TechnicalHelpView>(app.Phone.TopPage);
            }
        }

        [Fact]
        public void ScheduledAttendancePlanInfo_WithoutPlan_ChangePlanRequestCompareAndClose()
        {
            using var app = new Harness();
            app.SignUpToHome();
            app.Phone.Tab(2);

            app.Tap("Asistencia por videollamada");
            Assert.IsType<ScheduledAttendancePlanInfoPage>(app.Phone.TopPage);

            // Selecting the urgent plan must highlight only its card, checked through its
            // background colour.
            app.Phone.Select(app.Number("Asistencia URGENTE", "item"));
            Assert.True(Highlighted(app, "Asistencia URGENTE"));
            Assert.False(Highlighted(app, "Asistencia NORMAL"));

            // With no plan, requesting attendance opens the premium product page in the browser.
            app.Tap("Solicitar asistencia");
            Assert.Contains(app.Phone.DeviceEvents, e => e.Contains("Browser") &&
                e.EndsWith("https://www.fenvilix.es/producto/suscripcion-anual-asistencia-tecnica-premium-para-piscinas/"));
            app.Tap("Comparar planes");
            Assert.Contains(app.Phone.DeviceEvents, e => e.Contains("Browser") && e.EndsWith(ComparePlans));

            // Index 1 is the close arrow, which returns to the hub.
            app.Phone.Tap(1); // the close arrow
            Assert.IsType<TechnicalHelpView>(app.Phone.TopPage);
        }

        [Fact]
        public void VideoCall_WithPlan_OpensWhatsAppWithTheUsersCurrentName()
        {
            using var app = new Harness();
            app.SignUp();
            // The scheduled-attendance plan is granted before the profile is filled, so the
            // video-call entry opens the contact page.
            GrantPlan(app, TechnicalPlanType.ScheduleAttendance);
            app.BecomeMember();
            app.Tap("Continuar");
            // Declines the newsletter prompt that Home shows after the profile is completed.
            app.Tap("No, gracias");
            app.Phone.Tab(4);
            // The name is changed after sign-up, so the WhatsApp message must use the name saved
            // in the profile and not the sign-up name.
            app.Type("Tu nombre", "Ana María Pérez");
            app.Tap("Guardar");
            app.Tap("Recuérdamelo más tarde");
            app.Phone.Tab(2);

            app.Tap("Asistencia por videollamada");
            Assert.IsType<ScheduleAttendanceContactPage>(app.Phone.TopPage);
            app.Tap("Solicitar por WhatsApp");

            // Exactly one launcher event is expected.
            var opened = Assert.Single(app.Phone.DeviceEvents, e => e.StartsWith("Launcher opened"));
            Assert.StartsWith("Launcher opened whatsapp://send?phone=+34600000000&text=", opened);
            // The message text in the link is percent-encoded, so the expected name is encoded the
            // same way.
            Assert.Contains(Uri.EscapeDataString("Hola mi nombre es: Ana María Pérez,"), opened);
        }

        [Fact]
        public void PoolServices_ServiceOpensItsPage_AndQuoteRequestReachesTheBackOffice_OrShowsTheError()
        {
            using var app = new Harness();
            var user = app.SignUpToHome();
            app.Phone.Tab(2);
            app.Tap("Servicios para tu piscina");
            // The list's height request is 1920 px / 3 = 640.
            Assert.Equal(640, app.HeightRequestOf("serviceList")); // the screen's 1920 px at density 3

            // The "tap" kind chooses the service's tappable element, which opens the service's
            // page in the browser.
            app.Tap("Cubiertas", "tap");
            Assert.Contains(app.Phone.DeviceEvents, e => e.Contains("Browser") &&
                e.EndsWith("https://www.aquacare.example/cubiertas-para-piscinas/"));

            app.Tap("Pedir presupuesto");

            // The request's fields are under "body" in the back office's record.
            var request = app.Json("/backoffice/budget-requests").Single().GetProperty("body");
            Assert.Equal(user, request.GetProperty("userId").GetInt32());
            Assert.Equal("Ana Pérez", request.GetProperty("name").GetString());
            Assert.Equal("ana@example.com", request.GetProperty("email").GetString());
            Assert.Equal("Solicita presupuesto de servicios para piscinas",
                app.Json("/backoffice/mail").Single().GetProperty("subject").GetString());
            // A successful request returns to the hub.
            Assert.IsType<TechnicalHelpView>(app.Phone.TopPage);

            app.Tap("Servicios para tu piscina");
            // While offline, the quote request fails and shows a single alert, and the page stays
            // open.
            app.Phone.Offline();
            app.Tap("Pedir presupuesto");
            var alert = Assert.IsType<Xamarin.Forms.Internals.AlertArguments>(Assert.Single(app.Phone.Dialogs));
            Assert.Equal("Ha ocurrido un error", alert.Message);
            Assert.IsType<PoolServicesPage>(app.Phone.TopPage);
        }

        [Fact]
        public void Shop_ShowsVouchers_ProductOpensItsPage_AndShopButtonOpensTheShop()
        {
            using var app = new Harness();
            app.SignUpToHome();
            app.Phone.Tab(2);
            app.Tap("Tienda");
            // The shop lists the voucher codes.
            Assert.Contains("BONOPREMIUM10", app.Phone.Screen);

            app.Tap("Limpiafondos");
            Assert.Contains(app.Phone.DeviceEvents, e => e.Contains("Browser") &&
                e.EndsWith("https://www.aquacare.example/robots-limpiafondos-para-piscina/"));

            app.Tap("Ir a la tienda");
            Assert.Contains(app.Phone.DeviceEvents, e => e.Contains("Browser") &&
                e.EndsWith("https://www.poolshop.example/tienda-de-productos-para-piscinas/"));
        }

        [Fact]
        public void Subscriptions_FromHome_ListPlan_OpenDetailAndWebLink_AndRefresh()
        {
            using var app = new Harness();
            app.SignUp();
            GrantPlan(app, TechnicalPlanType.ScheduleAttendance);
            // "Ahora no" skips the member profile and "No, gracias" refuses the newsletter, which
            // leads to Home.
            app.Tap("Ahora no");
            app.Tap("No, gracias");

            // Home's plan counter opens the subscriptions summary.
            app.Tap("1 plan activo");
            Assert.IsType<SuscriptionsSummaryPage>(app.Phone.TopPage);
            Assert.Equal(640, app.HeightRequestOf("suscriptionSummaryList")); // the screen's 1920 px at density 3
            Assert.NotNull(app.Phone.Find("Asistencia Técnica Premium", "item"));
            // Only the granted plan is listed; the help-board plan is added below.
            Assert.Null(app.Phone.Find("Tablón de Ayuda", "item"));

            GrantPlan(app, TechnicalPlanType.HelpBoard);
            // The new plan appears only after a pull to refresh.
            app.Phone.Pull(app.Number("pull to refresh", "pull"));
            // The plain pull indicator text shows that refreshing has finished.
            Assert.Contains("(pull to refresh)\n", app.Phone.Screen); // no longer refreshing

            app.Phone.Select(app.Number("Tablón de Ayuda", "item"));
            Assert.IsType<SuscriptionDetailsPage>(app.Phone.TopPage);
            app.Tap("Gestionar suscripción");
            Assert.Contains(app.Phone.DeviceEvents, e => e.Contains("Browser") && e.EndsWith(
                "https://www.fenvilix.es/producto/suscripcion-anual-al-tablon-de-ayuda-sobre-piscinas-para-consultas-personalizadas/"));
        }

        // ---------------------------------------------------------------- helpers



        private static void GrantPlan(Harness app, TechnicalPlanType planType) =>
            app.Staff(HttpMethod.Post, "/backoffice/plans", JsonSerializer.Serialize(new { userId = app.UserId(), planType }));


        /// <summary>Whether the plan card showing <paramref name="title"/> has the selected card's light blue background.</summary>
        private static bool Highlighted(Harness app, string title)
        {
            // The card is the first PancakeView among the item's descendants, found by type name;
            // First throws if there is none.
            var card = Harness.Descendants(app.Phone.Find(title, "item").Host).OfType<VisualElement>()
                .First(v => v.GetType().Name == "PancakeView");
            // The selected card has this light blue background, so any other colour counts as not
            // highlighted.
            return card.BackgroundColor == Color.FromHex("#EFF8FD");
        }

    }
}
