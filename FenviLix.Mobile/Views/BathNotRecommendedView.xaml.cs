/*
 * A popup page whose layout comes from its build-time compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BathNotRecommendedView : PopupPage
	{
		public BathNotRecommendedView ()
		{
			// Builds the page's elements from its XAML.
			InitializeComponent ();
		}
	}
}
