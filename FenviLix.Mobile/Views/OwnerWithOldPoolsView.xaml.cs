/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OwnerWithOldPoolsView : ContentPage
	{
		public OwnerWithOldPoolsView ()
		{
			// Builds the XAML-declared controls, so it must run before the page is shown.
			InitializeComponent ();
		}
	}
}
