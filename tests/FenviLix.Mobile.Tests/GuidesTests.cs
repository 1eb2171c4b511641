// Maintenance guides step by step: Mantenimiento → a list of guides → a guide's steps (the card, the dots, a step's
// procedure link, the zoomed image, Finalizar / close).
using System.Linq;
using FenviLix.Mobile.Views;
using Xamarin.Forms;
using Xunit;

namespace FenviLix.Mobile.Tests
{
    public class GuidesTests
    {
        [Fact]
        public void Guide_StepByStep_FollowsALinkedProcedure_ZoomsAnImage_AndFinishes()
        {
            using var app = StartNonMember();
            app.Tap("Mantenimiento");
            app.Tap("Acciones Básicas Generales");
            app.Tap("Otras operaciones");
            app.Tap("Pasar el limpiafondos manual");
            AssertStep(app, "Prepara el equipo", 0, of: 5);

            // Three taps on next take the guide from step 0 to 3, one tap on previous brings it
            // back to 2, and the next tap returns it to 3.
            app.Tap("arrow_next_step");
            app.Tap("arrow_next_step");
            app.Tap("arrow_next_step");
            AssertStep(app, "Conecta el adaptador", 3, of: 5);
            app.Tap("arrow_previous_step");
            AssertStep(app, "Llena la manguera", 2, of: 5);
            app.Tap("arrow_next_step");

            // The linked procedure opens as its own guide, starting at step 0 of 4.
            app.Tap("Ver procedimiento");
            Assert.Contains("Llaves de limpieza de fondo", app.Phone.Screen);
            AssertStep(app, "Abierta o cerrada", 0, of: 4);

            // Tapping the step image by its name opens it zoomed; the back arrow then returns to
            // the procedure.
            app.Tap("amb_llaves_abierta_cerrada");
            Assert.IsType<AbmImageView>(app.Phone.TopPage);
            Assert.Contains("image: amb_llaves_abierta_cerrada", app.Phone.Screen); // drawn by ZoomImageRenderer
            app.Tap("ic_nav_arrow_black");
            Assert.IsType<AmbDetailView>(app.Phone.TopPage);

            // Back pops the procedure, and the first guide is still at step 3, so the position
            // survives the detour.
            app.Phone.Back();
            AssertStep(app, "Conecta el adaptador", 3, of: 5);
            app.Tap("arrow_next_step");
            AssertStep(app, "Pasa el limpiafondos", 4, of: 5);
            // For a non-member, Finalizar leads to the upsell, and dismissing it lands on the
            // guide list.
            app.Tap("Finalizar");

            Assert.IsType<NonPremiumUserMessageView>(app.Phone.TopPage);
            app.Tap("Ahora no");
            Assert.IsType<AmbListView>(app.Phone.TopPage);
            Assert.Equal(640, app.HeightRequestOf("ambList")); // the screen's 1920 px at density 3
        }

        [Fact]
        public void SummerGuides_ListTheFundamentals_AndOpenOneDirectly()
        {
            using var app = StartNonMember();
            app.Tap("Mantenimiento");

            app.Tap("Acciones para la Temporada de Verano");

            // Each item reads "title | ..."; the part before the separator is the guide's title,
            // taken in list order.
            var guides = app.Phone.Actionables.Where(a => a.Kind == "item").Select(a => a.Text.Split(" | ")[0]);
            Assert.Equal(new[] { "Retirar la lona de invierno", "Limpiar el filtro", "Llenar la piscina", "Filtrado de 24 horas",
                                 "Colocar las pastillas de cloro", "Añadir producto químico" }, guides);
            app.Tap("Limpiar el filtro");
            AssertStep(app, "Para la bomba", 0, of: 8);
        }

        [Fact]
        public void Member_OnTheLastStep_IsOfferedTechnicalHelp_AndCloseGoesBack()
        {
            using var app = new Harness();
            app.SignUp();
            app.BecomeMember();
            app.Tap("Continuar");
            app.Tap("No, gracias");
            app.Tap("Mantenimiento");
            app.Tap("Acciones Básicas Generales");
            app.Tap("Otras operaciones");
            app.Tap("Limpiar el cestillo del skimmer");

            app.Tap("arrow_next_step");
            app.Tap("arrow_next_step");

            AssertStep(app, "Vuelve a colocarlo", 2, of: 3);
            Assert.Contains("Si está todo bien, has FINALIZADO.", app.Phone.Screen);
            // On a member's last step, the closing text stands where the Finalizar button would
            // be.
            Assert.Null(app.Phone.Find("Finalizar"));
            app.Tap("ic_nav_arrow_black");
            Assert.IsType<AmbListView>(app.Phone.TopPage);
        }

        // ---------------------------------------------------------------- helpers

        private static Harness StartNonMember()
        {
            // The caller owns the harness and disposes it with using.
            var app = new Harness();
            app.SignUpToHome();
            return app;
        }

        /// <summary>The guide shows the step's card and, among its <paramref name="of"/> dots, the one at
        /// <paramref name="index"/> selected.</summary>
        private static void AssertStep(Harness app, string title, int index, int of)
        {
            Assert.IsType<AmbDetailView>(app.Phone.TopPage);
            Assert.Contains(title, app.Phone.Screen);
            // Only visible images whose file name starts with "dot" are counted, so hidden dots
            // and images without a file source are left out.
            var dots = Harness.Descendants(app.Phone.TopPage).OfType<Image>().Where(i => i.IsVisible && File(i).StartsWith("dot")).ToList();
            Assert.Equal(of, dots.Count);
            Assert.Equal(index, dots.FindIndex(i => File(i) == "dot_selected.png"));
        }

        /// <summary>
        /// Any source that is not a file yields an empty name, which never starts with "dot".
        /// </summary>
        private static string File(Image image) => (image.Source as FileImageSource)?.File ?? "";

    }
}
