using System;
using System.IO;
using System.Linq;
using ElnoVikServer;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xamarin.Forms.Host;
using Xamarin.Forms.Internals;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace IxdeVex.Tests
{
	// The phone the tests hold: the stand-in server runs in-process on 127.0.0.1 (a free port), the head's settings
	// point at it, and each test starts the app anew on its own screen, as the console host does.
	public static class Phone
	{
		public static readonly WebApplication Server;
		public static readonly Store Store;
		public static readonly string Root;

		static Phone()
		{
			Server = ServerHost.Start();
			Store = ServerHost.StoreOf(Server);
			Root = ServerHost.BaseUrl(Server);
			Environment.SetEnvironmentVariable("ELNOVIK_API_URL", Root);
			Environment.SetEnvironmentVariable("ELNOVIK_DATA", Path.Combine(Path.GetTempPath(), "elnovik-tests-" + Guid.NewGuid().ToString("N")));
			IxdeVex.Droid.Program.Configure();
		}

		// Starts the app with no saved user (a fresh install) and waits for the first page it opens.
		public static HostScreen Start(bool keepUser = false)
		{
			DeviceHost.Reset();
			DeviceHost.Online = true;
			if (!keepUser)
			{
				var db = DependencyService.Get<ISQLiteDb>().GetConnection();
				db.CreateTableAsync<SignUpModel>().Wait();
				db.DeleteAllAsync<SignUpModel>().Wait();
			}
			var screen = HostScreen.Start(() => new App());
			Until(() => !(HostScreen.TopPage is StartTempPage));
			return screen;
		}

		// Starts the app and logs in through LoginPage as the given seed user.
		public static HostScreen LogIn(string username, string pin)
		{
			var screen = Start();
			screen.Execute("type UsernameTxt " + username);
			screen.Execute("type PasswordEntry " + pin);
			screen.Execute("tap LoginBtn");
			Until(() => HostScreen.TopPage is IxdeVex.Views.BottomNav.PhotosPage || HostScreen.PendingPrompt != null);
			return screen;
		}

		// Pumps the UI thread until the condition holds (pages with delays and polls are never "quiet" on their own).
		public static void Until(Func<bool> done, int seconds = 20)
		{
			var end = DateTime.UtcNow.AddSeconds(seconds);
			while (!done())
			{
				if (DateTime.UtcNow > end)
					throw new TimeoutException("still waiting on " + HostScreen.TopPage?.GetType().Name + (HostScreen.PendingPrompt != null ? "\n" + HostScreen.ShowPrompt(HostScreen.PendingPrompt) : ""));
				UiThread.RunUntilQuiet(TimeSpan.FromMilliseconds(200));
			}
		}
	}
}
