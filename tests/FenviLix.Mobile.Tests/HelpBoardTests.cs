// The help board: answered questions, the plan banner, the detail, search, asking a question (with and without a
// help-board plan), the mail the question sends, and the search service's rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using FenviLix.Mobile.Helpers;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Enums;
using FenviLix.Mobile.Services;
using FenviLix.Mobile.ViewModels.Base;
using FenviLix.Mobile.Views;
using FenviLix.Mobile.Views.TechnicalHelp;
using Xamarin.Forms.Internals;
using Xunit;

namespace FenviLix.Mobile.Tests
{
    /// <summary>
    /// End-to-end tests of the help board, each driving its own Harness: a user signs up, staff
    /// calls to the back office grant plans and seed answered questions, the test navigates the app
    /// and asserts on the top page, the rendered screen text, device events and the back office's
    /// recorded JSON. Seeding must come after sign-up, because it needs the returned user id, and
    /// before OpenBoard, so that the board's first load sees it. The SearchService tests skip the
    /// UI: they resolve ISearchService from the Locator and run it against the in-memory list from
    /// Board().
    /// </summary>
    public class HelpBoardTests
    {
        /// <summary>
        /// The plan-info page's pay button must open this address; tests match it with EndsWith
        /// against the browser event, so only the tail of the event text must match.
        /// </summary>
        private const string PaySite =
            "https://www.fenvilix.es/producto/suscripcion-anual-al-tablon-de-ayuda-sobre-piscinas-para-consultas-personalizadas/";
        /// <summary>
        /// The plan-info page's compare button must open this address, matched the same way.
        /// </summary>
        private const string ComparePlans = "https://www.fenvilix.es/asistencia-tecnica-y-ayuda/";

        // ---------------------------------------------------------------- the board, asking and plans

        [Fact]
        public void Board_ShowsStaffAnsweredQuestionAndPlan_AndOpensTheAnswer()
        {
            // Disposing the harness at the end of the test tears down the phone and back office it
            // started.
            using var app = new Harness();
            var user = app.SignUpToHome();
            // With no end date the plan has no expiry, so the board shows the active-plan banner
            // and not the expiry countdown.
            GrantHelpBoardPlan(app, user);
            Answered(app, user, "¿Cada cuánto limpio el filtro?", "<p>Limpia el <b>filtro</b> cada semana.</p>");

            OpenBoard(app);
            Assert.IsType<HelpBoardPage>(app.Phone.TopPage);
            // The list's height request is the screen height in pixels divided by the density:
            // 1920 / 3 = 640.
            Assert.Equal(640, app.HeightRequestOf("helpBoardList")); // the screen's 1920 px at density 3
            Assert.Contains("Tienes activo el plan Tablón de Ayuda", app.Phone.Screen);
            Assert.Contains("Consultas respondidas: 1", app.Phone.Screen);

            // Number gives the index of the item showing that text; Select taps that item.
            app.Phone.Select(app.Number("¿Cada cuánto limpio el filtro?", "item"));

            Assert.IsType<QuestionDetailView>(app.Phone.TopPage);
            // The answer's HTML tags are not in the screen text, so the bold markup around the
            // word disappears.
            Assert.Contains("Limpia el filtro cada semana.", app.Phone.Screen);
        }

        [Fact]
        public void Search_FiltersAnsweredQuestions_ShowsEmptyMessage_AndOpensTheDetail()
        {
            using var app = new Harness();
            var user = app.SignUpToHome();
            // No plan is granted here; searching and reading answers work without one.
            Answered(app, user, "¿Cada cuánto limpio el filtro?", "<p>Cada semana.</p>");
            Answered(app, user, "Agua verde", "<p>Usa alguicida.</p>");
            OpenBoard(app);

            app.Tap("Buscar en el tablón");
            Assert.IsType<HelpBoardSearchView>(app.Phone.TopPage);

            // "xyz" appears in neither question nor answer, so the empty-results message shows.
            app.Type("Buscar consultas", "xyz");
            Assert.Contains("No hay resultados para tu búsqueda", app.Phone.Screen);

            // "verde" matches only the second question, so the filter question leaves the list.
            app.Type("Buscar consultas", "verde");
            Assert.Null(app.Phone.Find("filtro", "item"));
            // Written in lower case because search results show the lower-cased title, as the
            // HtmlTitle assertion further down shows.
            app.Phone.Select(app.Number("agua verde", "item"));

            Assert.IsType<QuestionDetailView>(app.Phone.TopPage);
            Assert.Contains("Usa alguicida.", app.Phone.Screen);
        }

        [Fact]
        public void Ask_WithPlan_StoresTheQuestionAndMailsIt_ThenGoesBack()
        {
            using var app = new Harness();
            var user = app.SignUpToHome();
            GrantHelpBoardPlan(app, user);
            OpenBoard(app);

            app.Tap("Enviar una consulta");
            Assert.IsType<SendQuestionView>(app.Phone.TopPage);
            // Quotes and angle brackets check two things: the stored question keeps the raw text,
            // and the mail body encodes it.
            app.Type("Escribe aquí tu consulta", "Mi agua está \"verde\" <urgente>");
            app.Tap("Enviar consulta");

            // Single also checks that exactly one question reached the back office.
            var stored = app.Json("/backoffice/questions").Single();
            Assert.Equal("Mi agua está \"verde\" <urgente>", stored.GetProperty("senderQuestion").GetString());
            Assert.Equal(user, stored.GetProperty("userId").GetInt32());
            var mail = app.Json("/backoffice/mail").Single();
            // The subject and the recipient from the mail settings are compared together as one
            // tuple.
            Assert.Equal(("Consulta Tablón de ayuda", Constants.SendGridSettings.EmailTo),
                (mail.GetProperty("subject").GetString(), mail.GetProperty("to").GetString()));
            var html = mail.GetProperty("html").GetString(); // the user's values HTML-encoded in the body
            // The raw tag must not appear, which shows the user's text was HTML-encoded and not
            // inserted as markup.
            Assert.DoesNotContain("<urgente>", html);
            Assert.Contains("<li>Nombre: Ana Pérez</li><li>Email: ana@example.com</li>", WebUtility.HtmlDecode(html));
            Assert.Contains("<li>Consulta: Mi agua está \"verde\" <urgente></li>", WebUtility.HtmlDecode(html));

            // The success alert must be dismissed before the page goes back to the board.
            app.Phone.Answer("OK");
            Assert.IsType<HelpBoardPage>(app.Phone.TopPage);
        }

        [Fact]
        public void Ask_WithoutPlan_OpensPlanInfo_WithPaySiteCompareAndClose()
        {
            using var app = new Harness();
            // No plan is granted, so asking is gated.
            app.SignUpToHome();
            OpenBoard(app);

            app.Tap("Enviar una consulta");
            // Without a plan, asking opens the plan information instead of the question form.
            Assert.IsType<HelpBoardPlanInfoPage>(app.Phone.TopPage);

            app.Tap("Contratar en la web");
            Assert.Contains(app.Phone.DeviceEvents, e => e.Contains("Browser") && e.EndsWith(PaySite));
            app.Tap("Comparar planes");
            Assert.Contains(app.Phone.DeviceEvents, e => e.Contains("Browser") && e.EndsWith(ComparePlans));

            // Index 1 is the tappable close arrow on this page.
            app.Phone.Tap(1); // the close arrow
            Assert.IsType<HelpBoardPage>(app.Phone.TopPage);
            // Leaving the plan info without a plan stores no question.
            Assert.Empty(app.Json("/backoffice/questions"));
        }

        // ---------------------------------------------------------------- help-board plan gating

        [Fact]
        public void PlanNearExpiry_ShowsDaysLeft_AndRenewLeadsToMyPlans()
        {
            using var app = new Harness();
            var user = app.SignUpToHome();
            // 5.5 days ahead shows as "5 días"; the half-day margin keeps that count while the
            // seconds pass before the board renders.
            GrantHelpBoardPlan(app, user, DateTimeOffset.UtcNow.AddDays(5.5));
            OpenBoard(app);

            Assert.Contains("Tu plan caduca en 5 días", app.Phone.Screen);
            // The countdown banner replaces the active-plan banner and does not add to it.
            Assert.DoesNotContain("Tienes activo el plan", app.Phone.Screen);

            app.Tap("Renovar mi plan");
            Assert.IsType<SuscriptionsSummaryPage>(app.Phone.TopPage);
        }

        [Fact]
        public void ExpiredPlan_ShowsNoPlanBanner_AndAskingFromAnAnswerOpensPlanInfo()
        {
            using var app = new Harness();
            var user = app.SignUpToHome();
            // A plan that ended a day ago counts as no plan.
            GrantHelpBoardPlan(app, user, DateTimeOffset.UtcNow.AddDays(-1));
            Answered(app, user, "Agua verde", "<p>Usa alguicida.</p>");
            OpenBoard(app);

            Assert.DoesNotContain("Tienes activo el plan", app.Phone.Screen);
            Assert.DoesNotContain("Tu plan caduca", app.Phone.Screen);

            // From an answer's detail page, asking is gated the same way as from the board.
            app.Phone.Select(app.Number("Agua verde", "item"));
            app.Tap("Enviar una consulta");
            Assert.IsType<HelpBoardPlanInfoPage>(app.Phone.TopPage);
        }

        // ---------------------------------------------------------------- the question's mail (SendGrid)

        [Fact]
        public void QuestionMail_Failing_ShowsAnError_AndTheQuestionIsAlreadyStored()
        {
            using var app = new Harness();
            var user = app.SignUpToHome();
            GrantHelpBoardPlan(app, user);
            OpenBoard(app);
            // ClosedLocalUrl points at a local port with no listener, so the mail request fails on
            // connect.
            Constants.SendGridSettings.BaseUrl = ClosedLocalUrl(); // SendGrid unreachable (the phone restores it)

            app.Tap("Enviar una consulta");
            app.Type("Escribe aquí tu consulta", "¿Qué pH es el ideal?");
            app.Tap("Enviar consulta");

            // Exactly one dialog appears, and it is an alert with the failure title.
            var alert = Assert.IsType<AlertArguments>(Assert.Single(app.Phone.Dialogs));
            Assert.Equal("No se ha podido completar la operación", alert.Title);
            Assert.IsType<SendQuestionView>(app.Phone.TopPage);
            // The question is stored before the mail is attempted, so it is kept even though the
            // mail failed.
            Assert.Single(app.Json("/backoffice/questions"));
            Assert.Empty(app.Json("/backoffice/mail"));
        }

        // ---------------------------------------------------------------- search rules (SearchService)

        [Theory]
        [InlineData("LIMPIO", 1)]     // the question matches, whatever the case
        [InlineData("ALGUICIDA", 2)]  // only the answer matches, whatever the case
        [InlineData("piscina", 0)]    // nothing matches
        public void SearchService_MatchesQuestionOrAnswer_IgnoringCase(string keyword, int expectedId)
        {
            // The harness is created only so the Locator has its registrations; no screen is used.
            using var app = new Harness();
            var search = Locator.Instance.Resolve<ISearchService>();

            // Board() builds a fresh list, so no test sees another test's changes.
            var found = search.GetQuestionsFilered(keyword, Board());

            // An expectedId of 0 means no match and stands for an empty result; otherwise exactly
            // that one item id must be found.
            Assert.Equal(expectedId == 0 ? new int[0] : new[] { expectedId }, found.Select(f => f.ItemId));
        }

        [Fact]
        public void SearchService_SummaryIsTheAnswerWithoutHtml_AndTheTitleBoldsTheKeyword()
        {
            using var app = new Harness();
            var search = Locator.Instance.Resolve<ISearchService>();

            // "Filtro" matches only question 1; question 2's answer does not contain it.
            var hit = Assert.Single(search.GetQuestionsFilered("Filtro", Board()));

            // Summary is the answer with its tags stripped: "<p>Limpia el <b>filtro</b> cada
            // semana.</p>" becomes the plain sentence.
            Assert.Equal("Limpia el filtro cada semana.", hit.Summary);
            // HtmlTitle lower-cases the whole title and wraps the keyword in bold: "¿Cada cuánto
            // limpio el FILTRO?" with "Filtro" gives "¿cada cuánto limpio el <b>filtro</b>?".
            Assert.Equal("¿cada cuánto limpio el <b>filtro</b>?", hit.HtmlTitle);
            // Title keeps the original casing.
            Assert.Equal("¿Cada cuánto limpio el FILTRO?", hit.Title);
        }

        // An empty keyword lists every question, and a question with no title is found by its answer.
        [Fact]
        public void SearchService_EmptyKeywordListsAll_AndAnUntitledQuestionMatchesByItsAnswer()
        {
            using var app = new Harness();
            var search = Locator.Instance.Resolve<ISearchService>();
            var board = Board();
            // This question has no Title at all, only an answer.
            board.Add(new Question { Id = 3, Content = "<p>Revisa el pH.</p>" });

            // An empty keyword returns every question in board order.
            Assert.Equal(new[] { 1, 2, 3 }, search.GetQuestionsFilered("", board).Select(f => f.ItemId));
            // "ph" matches "pH" in the answer of the untitled question, ignoring case.
            Assert.Equal(3, Assert.Single(search.GetQuestionsFilered("ph", board)).ItemId);
        }

        // ---------------------------------------------------------------- helpers

        private static List<Question> Board() => new List<Question>
        {
            new Question { Id = 1, Title = "¿Cada cuánto limpio el FILTRO?", Content = "<p>Limpia el <b>filtro</b> cada semana.</p>" },
            new Question { Id = 2, Title = "Agua verde", Content = "<p>Usa <i>alguicida</i> y cloro.</p>" },
        };


        /// <summary>
        /// Opens the help board through the user interface.
        /// </summary>
        private static void OpenBoard(Harness app)
        {
            // Tab 2 is the technical-help tab, and the help-board entry is there.
            app.Phone.Tab(2);
            app.Tap("Tablón de Ayuda");
        }

        /// <summary>
        /// The end date is serialised as null when it is omitted, and the plan then has no expiry.
        /// </summary>
        private static void GrantHelpBoardPlan(Harness app, int user, DateTimeOffset? end = null) =>
            app.Staff(HttpMethod.Post, "/backoffice/plans", JsonSerializer.Serialize(new { userId = user, planType = TechnicalPlanType.HelpBoard, endDate = end }));

        /// <summary>A question asked through the question route, then answered by staff.</summary>
        private static void Answered(Harness app, int user, string question, string answer)
        {
            // Asks the question through the question route; the id in its JSON reply addresses the
            // staff answer.
            var asked = JsonDocument.Parse(app.Staff(HttpMethod.Post, "/api/question/CreateQuestion",
                JsonSerializer.Serialize(new { userId = user, senderQuestion = question })));
            app.Staff(HttpMethod.Post, $"/backoffice/questions/{asked.RootElement.GetProperty("id").GetInt32()}/answer",
                JsonSerializer.Serialize(new { response = answer }));
        }


        /// <summary>
        /// Returns a local address where nothing listens.
        /// </summary>
        private static string ClosedLocalUrl()
        {
            // Port 0 lets the operating system pick a free port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping the listener frees the port, so connections to it are refused.
            listener.Stop();
            return $"http://127.0.0.1:{port}";
        }
    }
}
