/*
 * A Xamarin.Forms content page whose controls are built from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WelcomeView : ContentPage
	{
		public WelcomeView ()
		{
			InitializeComponent ();
		}
	}
}
