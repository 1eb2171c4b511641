using FenviLix.Mobile.ViewModels;
using FenviLix.Mobile.Views;
using Xunit;

namespace FenviLix.Mobile.Tests
{
    public class AndroidHeadTests
    {
        [Fact]
        public void Launch_WithNobodySignedIn_ShowsLogin()
        {
            using var app = new Harness();

            var page = Assert.IsType<LoginView>(app.Phone.TopPage);
            Assert.IsType<LoginViewModel>(page.BindingContext);
        }
    }
}
