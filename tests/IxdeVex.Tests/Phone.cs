using System;
using System.IO;
using System.Linq;
using ElnoVikServer;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xamarin.Forms.Host;
using Xamarin.Forms.Internals;
using Xunit;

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
			Store.Drops = null;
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

		// A user of the test's own, kept in the server's store: plan 1 FREE … 4 PRO, country 81 Ghana or 227 outside it,
		// PIN 246810; a paid plan runs 60 days more. The username starts with the given prefix (the app's lists sort by it).
		public static User NewUser(string prefix, int plan = 2, int country = 81, Action<User> more = null)
		{
			var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
			var u = new User
			{
				UserId = Guid.NewGuid(), Username = prefix + tag, Pin = "246810", Fname = "Test", Lname = tag, Email = tag + "@mail.example",
				Phone = (country == 81 ? "23320" : "1555") + Random.Shared.Next(1000000, 9999999), CountryId = country, GenreId = 1, MusicLevel = 1,
				ComposerId = 1, SubscriberTypeId = plan, SubscriptionExpiry = plan > 1 ? DateTime.Now.AddDays(60) : (DateTime?)null, CreatedDate = DateTime.Now.AddDays(-10)
			};
			more?.Invoke(u);
			lock (Store.Sync)
				Store.Users.Add(u);
			return u;
		}

		// Waits for the alert, sheet or prompt, checks its title and that its message holds the text (with no title given,
		// that "title: message" holds it), then answers it and returns "title: message".
		public static string Alert(HostScreen screen, string title, string text = null, string answer = "1")
		{
			Until(() => HostScreen.PendingPrompt != null, 40);
			var p = HostScreen.PendingPrompt;
			var shown = p.Title + ": " + p.Message;
			if (title != null)
				Assert.Equal(title.Trim(), p.Title?.Trim());
			if (text != null)
				Assert.Contains(text, title != null ? p.Message : shown);
			screen.Execute(answer);
			return shown;
		}

		// The test's own call that marks a billing transaction paid (Paystack by mobile money, Flutterwave by card),
		// in-process on the server's state: nothing the app or a request can reach does this.
		public static void MarkPaid(PaystackTx momo)
		{
			lock (Store.Sync)
				(momo.Phone, momo.Network, momo.Status, momo.PaidAt) = ("0241234567", "mtn", "success", DateTime.Now);
		}

		public static void MarkPaid(FlutterTx card)
		{
			lock (Store.Sync)
				(card.First6, card.Last4, card.CardType, card.CardExpiry, card.Status, card.PaidAt) = ("553188", "2950", "MASTERCARD", "09/32", "successful", DateTime.Now);
		}

		// From now on the server drops every request whose path holds one of the parts, as a lost connection does.
		public static void Drop(params string[] parts)
		{
			Store.Drops = path => parts.Any(p => path.Contains(p, StringComparison.OrdinalIgnoreCase));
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
