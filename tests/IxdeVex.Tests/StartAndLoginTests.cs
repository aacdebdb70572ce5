using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using IxdeVex.Views;
using IxdeVex.Views.BottomNav;
using IxdeVex.Views.ErrorAndEmpty;
using IxdeVex.Views.Settings;
using IxdeVex.Views.Start;
using Xamarin.Forms;
using Xamarin.Forms.Host;
using Xamarin.Forms.Internals;
using Xunit;

namespace IxdeVex.Tests
{
	// Issue 2: start, log in, start again with the saved user, every page opens.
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

			// a name with "+" and "&" logs in whole; the device then keeps one cached login, and not its PIN
			var named = Phone.NewUser("ama+kofi&");
			Phone.LogIn(named.Username, named.Pin);
			Assert.IsType<PhotosPage>(HostScreen.TopPage);
			var cached = DependencyService.Get<ISQLiteDb>().GetConnection().Table<CacheUser>().ToListAsync().Result;
			Assert.Equal(named.Username, Assert.Single(cached).Username);
			Assert.DoesNotContain(named.Pin, cached[0].Password);
		}

		[Fact]
		public void LoginRefusesWrongPinEmptyFieldsAndOffline()
		{
			var screen = Phone.Start();
			screen.Execute("type UsernameTxt ama.owusu");
			screen.Execute("type PasswordEntry 999999");
			screen.Execute("tap LoginBtn");
			Assert.Equal("Access Denied: Invalid username or PIN", Phone.Alert(screen, "Access Denied"));

			screen.Execute("type PasswordEntry ");
			screen.Execute("tap LoginBtn");
			Assert.Equal("Error: Missing password", Phone.Alert(screen, "Error"));

			screen.Execute("type UsernameTxt ");
			screen.Execute("type PasswordEntry 234567");
			screen.Execute("tap LoginBtn");
			Assert.Equal("Error: Missing username", Phone.Alert(screen, "Error"));

			screen.Execute("offline");
			screen.Execute("type UsernameTxt ama.owusu");
			screen.Execute("tap LoginBtn");
			Assert.IsType<NoInternetConnectionPage>(HostScreen.TopPage);
			Assert.Null(HostScreen.PendingPrompt);
		}

		[Fact]
		public void StartAgainRefreshesTheSubscriptionAndRoutesSuspendedAndExpired()
		{
			// A suspended seed user is stopped at login.
			var screen = Phone.Start();
			screen.Execute("type UsernameTxt kwame.badu");
			screen.Execute("type PasswordEntry 678901");
			screen.Execute("tap LoginBtn");
			Assert.IsType<AccountSuspended>(HostScreen.TopPage);

			// The saved user's plan and name changed on the server: the start refreshes them and opens the home tabs.
			var user = Phone.NewUser("i2.saved.");
			screen = Phone.LogIn(user.Username, user.Pin);
			Assert.IsType<PhotosPage>(HostScreen.TopPage);
			lock (Phone.Store.Sync)
			{
				user.SubscriberTypeId = 3;
				user.SubscriptionExpiry = DateTime.Now.AddDays(60);
				user.Fname = "Renamed";
			}
			StartAgain();
			Phone.Until(() => HostScreen.TopPage is PhotosPage);
			var saved = Wait(DependencyService.Get<ISQLiteDb>().GetConnection().Table<SignUpModel>().ToListAsync()).Single();
			Assert.Equal((3, "Renamed"), (saved.SubscriberTypeId, saved.Fname));
			Assert.Equal(3, App.CurrentUser.SubscriberTypeId);

			// Suspended since the last start.
			lock (Phone.Store.Sync)
				user.AccountSuspended = true;
			StartAgain();
			Phone.Until(() => HostScreen.TopPage is AccountSuspended);

			// Expired since the last start.
			lock (Phone.Store.Sync)
			{
				user.AccountSuspended = false;
				user.SubscriptionExpiry = DateTime.Now.AddDays(-2);
			}
			StartAgain();
			Phone.Until(() => HostScreen.TopPage is RenewSubsciption);
			StartTempPage.AccountSuspended = App.HasSubscriptionExpired = false;
		}

		[Fact]
		public void EveryPageOpensFromItsCallerWithoutXamlOrResourceError()
		{
			var screen = Home();
			var args = new Dictionary<Type, object>();
			var score = Wait(Utils.GetTopScoresForWeek()).First();
			args[typeof(ScoreModel)] = score;
			args[typeof(SignUpModel)] = App.CurrentUser;
			args[typeof(Guid)] = score.ScoreId;
			args[typeof(ShopRequestModel)] = Wait(Utils.GetClientShopServiceRequest(App.CurrentUser.UserId));
			args[typeof(GroupSummary)] = Wait(Utils.GetClientGroups(new Guid("22222222-2222-4222-8222-222222222222"))).First();
			args[typeof(NameValuePair)] = Wait(Utils.GetGenreList()).First();
			args[typeof(AppUser)] = new AppUser { UserId = new Guid("22222222-2222-4222-8222-222222222222"), Username = "ama.owusu", SubscriberTypeId = 2 };
			args[typeof(TabListItem)] = new TabListItem { Title = "Gospel", Details = "1 files", Img = "score1.png" };
			args[typeof(ScoreBookItemModel)] = new ScoreBookItemModel { Title = score.Title, Type = "PDF", Date = "01/Dec/2026", Id = 1, EncryptedFile = "ENC_staff.pdf", ServerReference = "staff.pdf" };
			args[typeof(PaymentOrder)] = new PaymentOrder { TotalAmt = 5m, Narration = "ElnoVik" };

			// Pages and the XAML views placed in them (headers, footer).
			var types = typeof(App).Assembly.GetTypes()
				.Where(t => !t.IsAbstract && (typeof(Page).IsAssignableFrom(t) || typeof(View).IsAssignableFrom(t) && t.GetMethod("InitializeComponent", BindingFlags.Instance | BindingFlags.NonPublic) != null))
				.OrderBy(t => t.FullName).ToList();
			var failures = new List<string>();
			var blank = Application.Current.MainPage.Navigation.ModalStack.Count;
			foreach (var type in types)
			{
				// The Store tab loads the shop request before any shop page opens.
				App.ClientShopRequest = (ShopRequestModel)args[typeof(ShopRequestModel)];
				var seen = screen.Errors.Count;
				var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
				try
				{
					var made = ctor.Invoke(ctor.GetParameters().Select(p => Plausible(p, args)).ToArray());
					Application.Current.MainPage.Navigation.PushModalAsync(made as Page ?? new ContentPage { Content = (View)made });
				}
				catch (Exception e)
				{
					failures.Add(type.FullName + ": " + Describe(e.InnerException ?? e));
				}
				var quiet = Settle(screen);
				screen.Show(); // renders list rows through their templates
				failures.AddRange(screen.Errors.Skip(seen).Select(e => type.FullName + ": " + Describe(e)));
				while (Application.Current.MainPage.Navigation.ModalStack.Count > blank)
					Application.Current.MainPage.Navigation.PopModalAsync();
				// A page that keeps polling (payments) never lets the app go quiet: start the app again after it.
				if (!quiet)
					screen = Home();
			}
			Assert.True(failures.Count == 0, types.Count + " pages, failed:\n" + string.Join("\n", failures));
		}

		// ---------- helpers ----------

		// Start the app again with the saved user; the flags StartTempPage and Utils only ever set belong to the process before.
		static HostScreen StartAgain()
		{
			StartTempPage.AccountSuspended = false;
			App.HasSubscriptionExpired = false;
			return Phone.Start(keepUser: true);
		}

		// Logged in as the approved composer with a shop; the pages open on a blank page over the home tabs, which they
		// pop back to without the tabs reloading.
		static HostScreen Home()
		{
			var screen = Phone.LogIn("yaw.boateng", "345678");
			Application.Current.MainPage.Navigation.PushModalAsync(new ContentPage());
			return screen;
		}

		// Lets the page settle for up to 2 s, closing what it asks (an alert's or sheet's cancel, an empty prompt); true if it went quiet.
		static bool Settle(HostScreen screen)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			var max = TimeSpan.FromSeconds(2);
			while (clock.Elapsed < max)
			{
				screen.Settle(max - clock.Elapsed);
				var p = HostScreen.PendingPrompt;
				if (p == null)
					return clock.Elapsed < max;
				p.Reply(p.Kind == PromptKind.Alert ? p.Choices.Last() : p.Kind == PromptKind.ActionSheet ? p.Choices.First() : null);
			}
			return false;
		}

		static string Describe(Exception e) => e.GetType().Name + ": " + e.Message + " @ " + (e.InnerException ?? e).StackTrace?.Split('\n').FirstOrDefault(l => !l.Contains(" System.") && !l.Contains("Xamarin.Forms."))?.Trim();

		static T Wait<T>(Task<T> task)
		{
			Phone.Until(() => task.IsCompleted);
			return task.Result;
		}

		// What a caller hands a page: the seed objects above, one of them in a list, else an empty list (file lists: nothing
		// is downloaded) or a new object.
		static object Plausible(ParameterInfo p, Dictionary<Type, object> args)
		{
			var t = p.ParameterType;
			if (t == typeof(string))
				return p.Name switch { "fileName" => "privacy-policy.pdf", "otp" => "1234", "typeName" => "Score Purchases", "title" => args[typeof(ScoreModel)] is ScoreModel s ? s.Title : "", _ => "Privacy" };
			if (args.TryGetValue(t, out var known))
				return known;
			if (t == typeof(bool))
				return false;
			if (t == typeof(int))
				return 1;
			if (t == typeof(decimal))
				return 5m;
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(ObservableCollection<>)))
			{
				var list = (IList)Activator.CreateInstance(t);
				if (args.TryGetValue(t.GetGenericArguments()[0], out var item))
					list.Add(item);
				return list;
			}
			return t.IsClass && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
		}
	}
}
