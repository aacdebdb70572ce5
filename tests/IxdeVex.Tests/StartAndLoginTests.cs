using System.Linq;
using IxdeVex.Views.BottomNav;
using IxdeVex.Views.Start;
using Xamarin.Forms;
using Xamarin.Forms.Host;
using Xunit;

namespace IxdeVex.Tests
{
	// Issue 2: start, log in, start again with the saved user.
	public class StartAndLoginTests
	{
		[Fact]
		public void FreshStartOpensLoginAndLoginLandsOnTheFiveTabs()
		{
			var screen = Phone.Start();
			Assert.IsType<LoginPage>(HostScreen.TopPage);

			screen = Phone.LogIn("ama.owusu", "234567");
			var tabs = Assert.IsType<BottomNavigationPage>(((NavigationPage)HostScreen.RootPage).CurrentPage);
			Assert.Equal(new[] { "Search", "Store", "Alerts", "Groups", "Profile" }, tabs.Children.Select(p => p.Title));
			Assert.Contains("Yesu Ye Ohene", screen.Text);
			Assert.Equal("ama.owusu", App.CurrentUser.Username);
		}
	}
}
