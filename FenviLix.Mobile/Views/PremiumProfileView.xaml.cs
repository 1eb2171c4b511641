/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PremiumProfileView : ContentPage
	{
		public PremiumProfileView()
		{
			// Builds the XAML-defined controls; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
