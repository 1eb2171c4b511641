// Water analysis and dosing advice: a member with a 50 m³ pool and a drain pump answers the two questions, picks the
// strip's colours and gets the advice; then the analysis rules of WaterAnalysisService, resolved from the app's own
// wiring after a member profile was saved.
using System.Collections.Generic;
using System.Linq;
using FenviLix.Mobile.Models;
using FenviLix.Mobile.Models.Enums;
using FenviLix.Mobile.Services.WaterAnalysis;
using FenviLix.Mobile.ViewModels;
using FenviLix.Mobile.ViewModels.Base;
using FenviLix.Mobile.Views;
using Microsoft.AppCenter;
using Rg.Plugins.Popup.Pages;
using Xunit;

namespace FenviLix.Mobile.Tests
{
    public class WaterAnalysisTests
    {
        [Fact]
        public void Member_TakesMeasurementsByColours_SeesTheDosesAndOpensTheGuide()
        {
            // The harness is disposed when the test method ends, so each test starts from a fresh
            // sign-up and no state carries over between tests.
            using var app = StartMember();

            OpenMeasurements(app);
            // Each label must match a swatch's text exactly. Swatch restricts the search to one
            // scale, so a label that appears on several scales still selects the right one.
            Measure(app, ph: "7.8 HIGH", chlorine: "0.5 LOW", alkalinity: "80 OK", stabilizer: "30-50 OK IDEAL");

            Assert.IsType<WaterAnalysisRecomendationsView>(app.Phone.TopPage);
            // The 750 g follows the same 7.5 * 50 * steps / 2 rule as the pH test, here with 4
            // steps. The 250 g of shock on the next line is 5 g per m³ on a 50 m³ pool, since 0.5
            // is not under 0.5 ppm.
            Assert.Contains("añade 750 gramos de Ph- o pH-Minus", app.Phone.Screen);
            Assert.Contains("añade 250 gramos de ClorShock o Chloryte", app.Phone.Screen);
            // Parameters that read as ideal get no row at all on the advice screen, so their names
            // must be absent.
            Assert.DoesNotContain("Alcalinidad", app.Phone.Screen);
            Assert.DoesNotContain("Estabilizante", app.Phone.Screen);

            // Index 0 is the first guide link in the order the screen lists them. The test expects
            // it to open the chemical-product procedure.
            TapNth(app, "Ver procedimiento", 0);

            Assert.IsType<AmbDetailView>(app.Phone.TopPage);
            Assert.Contains("Añadir producto químico", app.Phone.Screen);
        }

        [Fact]
        public void AllReadingsIdeal_EndsOnCongratulations()
        {
            using var app = StartMember();

            OpenMeasurements(app);
            Measure(app, ph: "7.2 OK", chlorine: "1 OK", alkalinity: "80 OK", stabilizer: "30-50 OK IDEAL");

            Assert.IsType<WaterAnalysisCongratulationsView>(app.Phone.TopPage);
            Assert.Contains("Los valores de tu agua son correctos.", app.Phone.Screen);
        }

        [Fact]
        public void CloudyWater_PointsToTheCleanFilterAndTwentyFourHourFilteringGuides()
        {
            using var app = StartMember();
            app.Tap("Análisis del agua");

            // Both questions offer a "Sí" button, so index 0 answers the first question, about
            // cloudy water.
            TapNth(app, "Sí", 0);
            Assert.IsType<CloudyWaterRecomendationsView>(app.Phone.TopPage);

            TapNth(app, "Ver procedimiento", 0);
            // The procedure is read from the detail page's view model as well as from the screen,
            // which ties each link to its procedure id.
            Assert.Equal(2313, ((AmbDetailViewModel)app.Phone.TopPage.BindingContext).CurrentAmb.ProcedureId);
            Assert.Contains("Limpiar el filtro", app.Phone.Screen);

            // Going back returns to the cloudy-water advice so that its second link can be tapped.
            app.Phone.Back();
            TapNth(app, "Ver procedimiento", 1);
            Assert.Equal(2314, ((AmbDetailViewModel)app.Phone.TopPage.BindingContext).CurrentAmb.ProcedureId);
            Assert.Contains("Filtrado de 24 horas", app.Phone.Screen);
        }

        [Fact]
        public void GreenishWater_WarnsAgainstBathing_ThenUnlocksTheAnalysis()
        {
            using var app = StartMember();
            app.Tap("Análisis del agua");
            TapNth(app, "No", 0);

            // Index 1 selects the second question's "Sí", about greenish water. The first question
            // was already answered "No".
            TapNth(app, "Sí", 1);
            Assert.IsType<BathNotRecommendedView>(app.Phone.TopPage);

            app.Tap("De acuerdo");
            Assert.IsType<WaterAnalysisHomeView>(app.Phone.TopPage);
            // After the warning is accepted, Home no longer shows the good-looking-water text, but
            // it still offers the analysis.
            Assert.DoesNotContain("buen aspecto", app.Phone.Screen);
            app.Tap("Analizar el agua");
            Assert.IsType<WaterAnalysisIntroView>(app.Phone.TopPage);
        }

        [Fact]
        public void LowPhWithLowAlkalinity_AsksToFixAlkalinityFirst_AndHasNoGuide()
        {
            using var app = StartMember();
            OpenMeasurements(app);
            Measure(app, ph: "6.8 LOW", chlorine: "1 OK", alkalinity: "40 LOW", stabilizer: "30-50 OK IDEAL");
            Assert.Contains("Estabilizar primero el valor de la Alcalinidad", app.Phone.Screen);
            // The number of recorded AppCenter entries is taken before the tap, so the later check
            // skips older entries and looks only at what this tap logged.
            var errors = AppCenter.Records.Count;

            TapNth(app, "Ver procedimiento", 1); // the pH's (alkalinity's comes first)

            Assert.IsType<WaterAnalysisRecomendationsView>(app.Phone.TopPage);
            // The pH row carries procedure 0. Tapping it opens no detail page, and the page stays
            // on the advice while a not-found record is added.
            Assert.Contains(AppCenter.Records.Skip(errors), r => r.Contains("ItemNotFoundException: Procedimiento 0 no encontrado"));
        }

        // Stabilizer above 100 stops the analysis: drain the pool for minutes that follow the pump's flow
        // (1 CV 18000 l/h, 0,75 CV 14000 l/h, 0,5 CV 10000 l/h): ((300 - 40) / 300) * (50000 / flow) * 60, truncated.
        [Fact]
        public void HighStabilizer_StopsTheAnalysis_WithDrainMinutesForThePump()
        {
            using var app = StartMember();

            // Picker indices 0, 1 and 2 are the 1 CV, 0.75 CV and 0.5 CV pumps. For example,
            // 260/300 * 50000/18000 * 60 = 144.4, which truncates to 144, and the 10000 l/h pump
            // gives 260 exactly.
            foreach (var (pump, minutes) in new[] { (0, "144"), (1, "185"), (2, "260") })
            {
                // Tab 4 is where the pump is picked and saved. Saving brings up popup reminders,
                // which are dismissed until a normal page is on top.
                app.Phone.Tab(4);
                app.Pick("Selecciona la potencia", pump);
                app.Tap("Guardar");
                while (app.Phone.TopPage is PopupPage) // Home's reminders
                    app.Phone.Back();

                // This calls the service directly rather than the screens. The service is resolved
                // from the app's Locator, so it uses the pump the member just saved.
                var summary = Analyse(app, stabilizer: 300, alkalinity: 100, ph: 7.4, chlorine: 1.5);

                Assert.False(summary.StabilizerResult.IsSuccess);
                Assert.Equal(15, summary.StabilizerResult.AmbProcedureId);
                Assert.Contains($"durante {minutes} minutos", summary.StabilizerResult.SolutionMessage);
                // Null results for alkalinity, pH and chlorine show that a failing stabilizer ends
                // the analysis before those are evaluated.
                Assert.Null(summary.AlkanilityResult);
                Assert.Null(summary.PhResult);
                Assert.Null(summary.ChlorineResult);
            }
        }

        [Fact]
        public void Alkalinity_HighDrains_LowDosesAlcaPlus_IdealPasses()
        {
            using var app = StartMember();

            // The first argument is the stabilizer, and 40 sits inside the ideal range, so only
            // alkalinity varies here.
            var high = Analyse(app, 40, alkalinity: 180, ph: 7.4, chlorine: 1.5).AlkanilityResult;
            Assert.Equal((TypeWaterAnalysisResult.High, 15), (high.TypeWaterAnalysisResult, high.AmbProcedureId));
            // 80/180 * 50000/18000 * 60 = 74.07, truncated to 74 with the default 1 CV pump.
            Assert.Contains("durante 74 minutos", high.SolutionMessage); // (80 / 180) * (50000 / 18000) * 60

            var low = Analyse(app, 40, alkalinity: 40, ph: 7.4, chlorine: 1.5).AlkanilityResult;
            Assert.Equal((TypeWaterAnalysisResult.Low, 2312, "alca_plus"), (low.TypeWaterAnalysisResult, low.AmbProcedureId, low.ProductName));
            Assert.Contains("añade 2700 gramos de ALCA+", low.SolutionMessage); // 1.8 * 50 * 60 / 2 = 2700

            // With every value ideal, IsAllSuccess holds as well as the single alkalinity result.
            var ideal = Analyse(app, 40, alkalinity: 100, ph: 7.4, chlorine: 1.5);
            Assert.True(ideal.AlkanilityResult.IsSuccess);
            Assert.True(ideal.IsAllSuccess());
        }

        [Fact]
        public void Ph_HighDosesPhMinus_LowDosesPhPlus_IdealPasses()
        {
            using var app = StartMember();

            // The positional 40 and 100 are the ideal stabilizer and alkalinity, so the pH result
            // is judged alone.
            var high = Analyse(app, 40, 100, ph: 7.85, chlorine: 1.5).PhResult;
            Assert.Equal((TypeWaterAnalysisResult.High, 2312, "ph_less"), (high.TypeWaterAnalysisResult, high.AmbProcedureId, high.ProductName));
            // The 843.75 g is shown as 843, so grams are truncated, not rounded.
            Assert.Contains("añade 843 gramos de Ph-", high.SolutionMessage); // 7.5 * 50 * 4.5 steps / 2 = 843.75

            var low = Analyse(app, 40, 100, ph: 7.0, chlorine: 1.5).PhResult;
            Assert.Equal((TypeWaterAnalysisResult.Low, 2312, "ph_plus"), (low.TypeWaterAnalysisResult, low.AmbProcedureId, low.ProductName));
            Assert.Contains("añade 750 gramos de Ph+", low.SolutionMessage); // 7.5 * 50 * 4 steps / 2 = 750

            Assert.True(Analyse(app, 40, 100, ph: 7.4, chlorine: 1.5).PhResult.IsSuccess);
        }

        [Fact]
        public void Chlorine_HighDosesNeutraliser_LowDosesShockByHowLow_IdealPasses()
        {
            using var app = StartMember();

            var high = Analyse(app, 40, 100, 7.4, chlorine: 5).ChlorineResult;
            Assert.Equal((TypeWaterAnalysisResult.High, 2312, "cloro_less"), (high.TypeWaterAnalysisResult, high.AmbProcedureId, high.ProductName));
            // 50 * 3.5 / 0.5 = 350.
            Assert.Contains("añade 350 gramos de Neutralizador", high.SolutionMessage); // 50 * (5 - 1.5) / 0.5

            var veryLow = Analyse(app, 40, 100, 7.4, chlorine: 0.2).ChlorineResult;
            Assert.Equal((TypeWaterAnalysisResult.Low, 2312, "cloro_plus"), (veryLow.TypeWaterAnalysisResult, veryLow.AmbProcedureId, veryLow.ProductName));
            Assert.Contains("añade 300 gramos de ClorShock", veryLow.SolutionMessage); // 6 g per m³ under 0.5 ppm
            Assert.Contains("bajar el cloro", high.Note);
            Assert.Null(veryLow.Note); // the note on lowering chlorine is for high chlorine only

            // 0.8 ppm is low but not under 0.5, so it takes the 5 g per m³ rate: 5 * 50 = 250.
            Assert.Contains("añade 250 gramos de ClorShock", Analyse(app, 40, 100, 7.4, chlorine: 0.8).ChlorineResult.SolutionMessage); // 5 g per m³

            Assert.True(Analyse(app, 40, 100, 7.4, chlorine: 1.5).ChlorineResult.IsSuccess);
        }

        // ---------------------------------------------------------------- helpers

        /// <summary>A new user who saved the member profile (50 m³, 1 CV drain pump) and is on Home.</summary>
        private static Harness StartMember()
        {
            var app = new Harness();
            app.SignUp();
            app.BecomeMember();
            // These taps pass the screens that follow becoming a member, leaving Home on top.
            app.Tap("Continuar");
            app.Tap("No, gracias");
            return app;
        }

        /// <summary>Home → Análisis del agua → not cloudy, not greenish → intro → the measurement screen.</summary>
        private static void OpenMeasurements(Harness app)
        {
            app.Tap("Análisis del agua");
            // Index 0 answers the cloudy question and index 1 the greenish question, since both
            // questions share the button text.
            TapNth(app, "No", 0);
            TapNth(app, "No", 1);
            // The first tap is on the analysis home page and the second is on the intro page
            // reached from it.
            app.Tap("Analizar el agua");
            app.Tap("Analizar el agua");
            Assert.IsType<WaterAnalysisTakeMeasurementsView>(app.Phone.TopPage);
        }

        /// <summary>Selects one swatch per colour scale (by its label) and taps "Ver resultado".</summary>
        private static void Measure(Harness app, string ph, string chlorine, string alkalinity, string stabilizer)
        {
            // The scales come from the measurement view model, so Swatch can tell apart swatches
            // whose labels repeat across scales.
            var vm = (WaterAnalysisTakeMeasurementsViewModel)app.Phone.TopPage.BindingContext;
            Swatch(app, vm.PHValues, ph);
            Swatch(app, vm.ChlorineValues, chlorine);
            Swatch(app, vm.AlkalinityValues, alkalinity);
            Swatch(app, vm.StabilizerValues, stabilizer);
            app.Tap("Ver resultado");
        }

        private static void Swatch(Harness app, IList<WaterQualityParameter> scale, string label)
        {
            // The item is cast with "as", so an actionable whose item is not a
            // WaterQualityParameter tests as null and is not matched. First throws when no swatch
            // matches.
            var swatch = app.Phone.Actionables.First(a => a.Kind == "item" && a.Text == label &&
                                                         scale.Contains(a.Item as WaterQualityParameter));
            app.Phone.Select(swatch.Number);
        }

        /// <summary>
        /// The nth match follows the order in which Actionables lists them. ElementAt throws when
        /// there are fewer matches than nth + 1.
        /// </summary>
        private static void TapNth(Harness app, string text, int nth) =>
            app.Phone.Tap(app.Phone.Actionables.Where(a => a.Text == text).ElementAt(nth).Number);

        /// <summary>
        /// The parameters are in the service's order (stabilizer, alkalinity, pH, chlorine), which
        /// the tests rely on when passing them positionally. Wait blocks until the analysis task
        /// completes.
        /// </summary>
        private static WaterAnalysisSummary Analyse(Harness app, double stabilizer, double alkalinity, double ph, double chlorine) =>
            app.Phone.Wait(Locator.Instance.Resolve<IWaterAnalysisService>().DoWaterAnalysis(stabilizer, alkalinity, ph, chlorine));
    }
}
