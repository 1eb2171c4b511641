// The app's local database (BrireNiaDatabase through IDataBaseOperations, as Locator wires it): the seed loaded once
// and kept across starts with what the first start stored.
using System;
using System.Linq;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Enums;
using FenviLix.Mobile.ViewModels.Base;
using Xunit;

namespace FenviLix.Mobile.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void SecondStart_KeepsWhatTheFirstStored_WithoutReseeding()
        {
            using var app = new Harness();
            app.Type("Escribe tu nombre", "Ana Pérez");
            app.Type("tucorreo@", "ana@example.com");
            // This taps the terms checkbox by number, as Harness.SignUp does, so that ENTRAR signs
            // in.
            app.Phone.Tap(app.Number("[ ]", "checkbox"));
            app.Tap("ENTRAR");
            // The date is set two days back, so the stored value is plainly not the current time.
            var decided = DateTimeOffset.Now.AddDays(-2);
            var database = Database();
            // Writes go through the running app's database, and Wait finishes each task before the
            // next step.
            app.Phone.Wait(database.SaveProvinceAsync(new Province { Name = "Gibraltar" }));
            var settings = app.Phone.Wait(database.GetLocalSettingsAsync());
            settings.LastDateNewsletterUserDecision = decided;
            app.Phone.Wait(database.SaveLocalSettingAsync(settings));

            app.Restart();
            // The database is resolved again after the restart, so the reads go through the new
            // start's instance.
            database = Database();

            Assert.Equal("Ana Pérez", app.Phone.Wait(database.GetUserAsync()).Name);
            Assert.Equal(decided, app.Phone.Wait(database.GetLocalSettingsAsync()).LastDateNewsletterUserDecision);
            // The counts are what the first start left: 4 countries, and 52 seeded provinces +
            // Gibraltar = 53, with Gibraltar, saved last, still the last row.
            Assert.Equal(4, app.Phone.Wait(database.GetCountriesAsync()).Count);
            var provinces = app.Phone.Wait(database.GetProvincesAsync());
            Assert.Equal(53, provinces.Count);
            Assert.Equal("Gibraltar", provinces.Last().Name);
        }

        [Fact]
        public void FirstStart_SeedsCountriesProvincesConstantsAndGuides()
        {
            using var app = new Harness();
            var database = Database();

            Assert.Equal("España", app.Phone.Wait(database.GetCountriesAsync()).First().Name);
            var provinces = app.Phone.Wait(database.GetProvincesAsync());
            Assert.Equal(52, provinces.Count);
            Assert.Contains(provinces, p => p.Name == "Madrid");
            var constants = app.Phone.Wait(database.GetAllWaterAnalysisConstantAsync());
            // Sorting by the enum value makes the check independent of the order in which rows
            // come back.
            Assert.Equal(new[] { TypeWaterAnalysisConstant.Ph, TypeWaterAnalysisConstant.Chlorine,
                TypeWaterAnalysisConstant.Alkanility, TypeWaterAnalysisConstant.Stabilizer }, constants.Select(c => c.Type).OrderBy(t => t));
            var ph = app.Phone.Wait(database.GetWaterAnalysisConstantByTypeAsync(TypeWaterAnalysisConstant.Ph));
            // The pH limits are compared as one tuple of low, ideal and high values.
            Assert.Equal((7.1, 7.4, 7.6), (ph.LowValue, ph.IdealValue, ph.HighValue));
            // Each guide is looked up by its procedure id and checked for its title, step count
            // and first step's title.
            foreach (var (procedure, title, steps, firstStep) in new[] { (15, "Vaciar la piscina", 6, "Apaga el cuadro"),
                         (2312, "Añadir producto químico", 5, "Protégete"), (2313, "Limpiar el filtro", 8, "Para la bomba"),
                         (2314, "Filtrado de 24 horas", 5, "Llave en filtración") })
            {
                var amb = app.Phone.Wait(database.GetAmbByProcedureId(procedure));
                Assert.Equal(title, amb.Title);
                Assert.Equal(steps, amb.Steps.Count);
                Assert.Equal(firstStep, amb.Steps[0].Title);
            }
        }

        private static IDataBaseOperations Database() => Locator.Instance.Resolve<IDataBaseOperations>();
    }
}
