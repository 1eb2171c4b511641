// Stand-in for Material Components' TabLayout (Xamarin.Google.Android.Material): the view layout/Tabbar declares.
using Android.Content;
using Android.Views;

namespace Google.Android.Material.Tabs
{
    public class TabLayout : ViewGroup
    {
        public TabLayout(Context context) : base(context)
        {
        }
    }
}
