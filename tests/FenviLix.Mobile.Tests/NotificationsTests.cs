// The Avisos tab: the back office's notifications with their unread counter and read state, tomorrow's weather
// alarm for the member's province, the detail; and the rules under them (refresh merge and clean-up, the weather
// unread flag, who sees the weather card).
using System.Net.Http;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Services.Users;
using FenviLix.Mobile.ViewModels.Base;
using FenviLix.Mobile.Views;
using Xunit;

namespace FenviLix.Mobile.Tests
{
    public class NotificationsTests
    {
        private const string Offer = "{\"title\":\"Cloro en oferta\",\"body\":\"<p>Descuento del 20%</p>\"}";

        [Fact]
        public void Avisos_ListsStaffNotificationAndWeather_DetailShowsBody_BackShowsItRead()
        {
            using var app = new Harness();
            OfferAndRainToAvisos(app);
            Assert.Contains("Aviso para mañana en MADRID\nAviso por lluvia", app.Phone.Screen);
            Assert.Contains("2 notificaciones\n1\n", app.Phone.Screen); // the unread one counted, plus the weather card
            Assert.Contains("image: dot_notification | Cloro en oferta", app.Phone.Screen);

            app.Tap("Cloro rápido", "button"); // a recommended product opens its shop page
            Assert.Contains("Browser (External) opened https://www.poolshop.example/producto/cloro-rapido-de-choque-dicloro-granulado-clorshock-ctx-200gr-cubo-de-5-kg/",
                app.Phone.DeviceEvents);

            app.Tap("Cloro en oferta", "item");
            Assert.IsType<NotificationDetailsView>(app.Phone.TopPage);
            Assert.Contains("Descuento del 20%", app.Phone.Screen);

            app.Phone.Back();
            Assert.IsType<NotificationsView>(app.Phone.TopPage);
            Assert.DoesNotContain("dot_notification", app.Phone.Screen);
            Assert.Contains("1 notificaciones\n[1] pull: (pull to refresh)\n", app.Phone.Screen); // no unread badge left
        }

        // A second start refreshes the list from the server (id, title and time only): the notification read before
        // stays read and keeps its body (shown offline from the local copy), and one the server no longer has is gone.
        [Fact]
        public void Refresh_KeepsReadStateAndBody_AndDropsWhatTheServerNoLongerHas()
        {
            using var app = new Harness();
            app.SignUp(newsletter: true);
            app.Staff(HttpMethod.Post, "/backoffice/notifications", Offer);
            MemberToHome(app);
            app.Phone.Tab(3);
            app.Tap("Cloro en oferta", "item");
            app.Phone.Back();
            app.Phone.Wait(Locator.Instance.Resolve<IDataBaseOperations>().SaveNotificationAsync(
                new Notification { NotificationId = "99", Title = "Retirada", SendTime = System.DateTime.UtcNow }));

            app.Restart();
            app.Phone.Tab(3);

            Assert.Contains("Cloro en oferta", app.Phone.Screen);
            Assert.DoesNotContain("dot_notification", app.Phone.Screen);
            Assert.DoesNotContain("Retirada", app.Phone.Screen);
            app.Phone.Offline();
            app.Tap("Cloro en oferta", "item");
            Assert.Contains("Descuento del 20%", app.Phone.Screen);
        }

        // A weather alarm id not seen before marks the weather notice unread once; the same id again does not.
        [Fact]
        public void WeatherAlarm_NewIdMarksUnreadOnce()
        {
            using var app = new Harness();
            app.SignUp(newsletter: true);
            MemberToHome(app);
            var users = Locator.Instance.Resolve<IUserService>();

            app.Phone.Wait(users.SaveWeatherNotificationId(7));
            Assert.True(app.Phone.Wait(users.HasUnreadWeatherNotification()));
            app.Phone.Wait(users.SetNoneWeatherNotificationUnread());
            app.Phone.Wait(users.SaveWeatherNotificationId(7));
            Assert.False(app.Phone.Wait(users.HasUnreadWeatherNotification()));
            app.Phone.Wait(users.SaveWeatherNotificationId(8));
            Assert.True(app.Phone.Wait(users.HasUnreadWeatherNotification()));
        }

        // A new alarm pulled in while Avisos is shown is unread: the badge counts it, and the text counts the
        // visible weather card once.
        [Fact]
        public void Pull_NewWeatherAlarmIsUnread_CountedOnceInTheText()
        {
            using var app = new Harness();
            OfferAndRainToAvisos(app);
            Assert.Contains("2 notificaciones\n1\n", app.Phone.Screen);

            app.Staff(HttpMethod.Put, "/backoffice/weather/Madrid", "{\"weatherAlarmType\":\"Heat\"}");
            app.Phone.Pull(app.Number("pull to refresh", "pull"));

            Assert.Contains("2 notificaciones\n2\n", app.Phone.Screen);
        }

        [Fact]
        public void NonMember_SeesTheNoPremiumText()
        {
            using var app = new Harness();
            app.SignUp(newsletter: true);
            app.Tap("Ahora no");
            app.Tap("más tarde");
            app.Phone.Tab(3);

            Assert.Contains("Completa tu perfil para recibir avisos del tiempo", app.Phone.Screen);
            Assert.DoesNotContain("solo están disponibles en España", app.Phone.Screen);
        }

        [Fact]
        public void MemberOutsideSpain_SeesTheNoDefaultCountryText()
        {
            using var app = new Harness();
            app.SignUp(newsletter: true);
            app.Tap("Completar mi perfil");
            app.Type("Ej.: 50", "50");
            app.Type("Ej.: 2005", "2024");
            app.Pick("Exterior o interior", 0);
            app.Pick("Selecciona tu país", 2); // Francia
            foreach (var question in new[] { "clorador", "manta", "cubierta", "dosificador", "bomba de calor" })
                app.Pick(question, 1);
            app.Pick("Selecciona la potencia", 0);
            app.Tap("Guardar");
            app.Tap("Continuar");
            app.Tap("más tarde");
            app.Phone.Tab(3);

            Assert.Contains("Los avisos meteorológicos solo están disponibles en España.", app.Phone.Screen);
            Assert.DoesNotContain("Completa tu perfil para recibir avisos del tiempo", app.Phone.Screen);
        }


        /// <summary>A member with one staff notification and tomorrow's rain alarm in Madrid, on the Avisos tab.</summary>
        private static void OfferAndRainToAvisos(Harness app)
        {
            app.SignUp(newsletter: true);
            app.Staff(HttpMethod.Post, "/backoffice/notifications", Offer);
            app.Staff(HttpMethod.Put, "/backoffice/weather/Madrid", "{\"weatherAlarmType\":\"Rain\"}");
            MemberToHome(app);
            app.Phone.Tab(3);
        }

        /// <summary>From Welcome, becomes a member with a recent pool in Madrid and reaches Home past the review reminder.</summary>
        private static void MemberToHome(Harness app)
        {
            app.BecomeMember(System.DateTime.Now.Year - 1);
            app.Tap("Continuar");
            app.Tap("más tarde");
        }
    }
}
