/*
 * Code-behind for a page derived from CustomTabbedPage, with its XAML compiled at build time.
 */
using FenviLix.Mobile.Controls;
using Xamarin.Forms.Xaml;

namespace FenviLix.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainView : CustomTabbedPage
	{
		public MainView()
		{
			// Builds the page's content from its XAML markup.
			InitializeComponent();
		}
	}
}
