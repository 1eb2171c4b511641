// Test harness: the back office hosted in the test process on 127.0.0.1 with a free port, and the app started as
// the phone starts it (the launcher activity, a fresh personal folder). The app keeps static state, so the tests run
// one at a time; a test drives the phone from its own thread, synchronously.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Backoffice;
using Microsoft.AspNetCore.Builder;
using Phone;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenviLix.Mobile.Tests
{
    public sealed class Harness : IDisposable
    {
        private readonly WebApplication _backoffice;
        private readonly HttpClient _staff;
        private readonly List<Exception> _crashes = new List<Exception>();

        static Harness()
        {
            // Nothing in the app waits on a timer, so a short quiet period is enough to see it idle.
            PhoneDevice.QuietPeriod = TimeSpan.FromMilliseconds(60);
        }

        public Harness(string home = null)
        {
            _backoffice = BackofficeServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            _backoffice.StartAsync().GetAwaiter().GetResult();
            Url = _backoffice.Urls.First();
            _staff = new HttpClient { BaseAddress = new Uri(Url) };
            Phone = PhoneDevice.Start(home, Url);
        }

        public string Url { get; }
        public PhoneDevice Phone { get; private set; }

        /// <summary>Stops the app and starts it again on the same personal folder, as a second start of the phone.</summary>
        public void Restart()
        {
            var home = Phone.Home;
            _crashes.AddRange(Phone.Crashes);
            Phone.Dispose();
            Phone = PhoneDevice.Start(home, Url);
        }

        /// <summary>A staff call to the back office; returns the answer's body.</summary>
        public string Staff(HttpMethod method, string path, string json = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (json != null)
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            var response = _staff.SendAsync(request).GetAwaiter().GetResult();
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            Assert.True(response.IsSuccessStatusCode, $"{method} {path}: {(int)response.StatusCode} {body}");
            return body;
        }

        /// <summary>Taps the actionable whose screen text contains <paramref name="text"/>.</summary>
        public string Tap(string text, string kind = null) => Phone.Tap(Number(text, kind));

        public string Type(string text, string value) => Phone.Type(Number(text, null), value);

        public string Pick(string text, int index) => Phone.Pick(Number(text, "picker"), index);

        /// <summary>Signs a new user in from the Login page (terms accepted, no newsletter): the app shows Welcome.</summary>
        public void SignUp(string name = "Ana Pérez", string email = "ana@example.com", bool newsletter = false)
        {
            Type("Escribe tu nombre", name);
            Type("tucorreo@", email);
            Phone.Tap(Number("[ ]", "checkbox"));
            if (newsletter)
                Phone.Tap(Number("[ ]", "checkbox"));
            Tap("ENTRAR");
        }

        /// <summary>Signs a new user up and skips the profile and the newsletter prompt: the main page, Home tab.
        /// Returns the user's id in the back office.</summary>
        public int SignUpToHome()
        {
            SignUp();
            Tap("Ahora no");
            Tap("No, gracias");
            return UserId();
        }

        public int UserId() => int.Parse(Json("/backoffice/users").Single().GetProperty("id").GetString());

        /// <summary>A staff listing of the back office (users, questions, mail...).</summary>
        public List<JsonElement> Json(string path) =>
            JsonDocument.Parse(Staff(HttpMethod.Get, path)).RootElement.EnumerateArray().ToList();

        /// <summary>The element and every element below it.</summary>
        public static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var descendant in Descendants(child))
                    yield return descendant;
        }

        /// <summary>From Welcome, fills the member profile (a pool in Madrid, 50 m³, built in <paramref name="year"/>,
        /// 1 CV drain pump) and saves it: the app shows the member onboarding.</summary>
        public void BecomeMember(int year = 2015, int province = 31)
        {
            Tap("Completar mi perfil");
            SaveProfile(year, province);
        }

        /// <summary>On the profile page, fills the pool data as <see cref="BecomeMember"/> says and saves it.</summary>
        public void SaveProfile(int year = 2015, int province = 31)
        {
            Type("Ej.: 50", "50");
            Type("Ej.: 2005", year.ToString());
            Pick("Exterior o interior", 0);
            Pick("Selecciona tu provincia", province);
            Type("Ej.: 28001", "28001");
            Type("Ej.: 600", "600000000");
            foreach (var question in new[] { "clorador", "manta", "cubierta", "dosificador", "bomba de calor" })
                Pick(question, 1);
            Pick("Selecciona la potencia", 0);
            Tap("Guardar");
        }

        /// <summary>The height the page on top asks for its view named <paramref name="name"/>.</summary>
        public double HeightRequestOf(string name) => ((VisualElement)Phone.TopPage.FindByName(name)).HeightRequest;

        public int Number(string text, string kind)
        {
            var actionable = Phone.Find(text, kind);
            Assert.True(actionable != null, $"nothing actionable shows \"{text}\" on:\n{Phone.Screen}");
            return actionable.Number;
        }

        /// <summary>Stops the app and the back office; fails the test if the app crashed (an exception escaped on its
        /// main thread).</summary>
        public void Dispose()
        {
            if (Phone != null)
                _crashes.AddRange(Phone.Crashes);
            Phone?.Dispose();
            _staff.Dispose();
            _backoffice.StopAsync().GetAwaiter().GetResult();
            _backoffice.DisposeAsync().AsTask().GetAwaiter().GetResult();
            Assert.True(_crashes.Count == 0, "the app crashed:\n" + string.Join("\n", _crashes));
        }
    }
}
