using System;
using System.Linq;
using ElnoVikServer;
using IxdeVex.Views.BottomNav;
using IxdeVex.Views.BottomNav.Dashboard01;
using IxdeVex.Views.MyShop;
using IxdeVex.Views.ScoreBook;
using IxdeVex.Views.Settings;
using IxdeVex.Views.Start;
using Xamarin.Forms;
using Xamarin.Forms.Host;
using Xamarin.Forms.Internals;
using Xunit;

namespace IxdeVex.Tests
{
	// Issue 4: the home tabs (Search, Store, Alerts, Profile) and the pages they open.
	public class HomeTabsTests
	{
		static readonly Guid Yesu = Guid.Parse("a1000000-0000-4000-8000-000000000002");
		static readonly Guid Anthem = Guid.Parse("a1000000-0000-4000-8000-000000000004");
		static readonly Guid Ama = Guid.Parse("22222222-2222-4222-8222-222222222222");

		static HostScreen LogIn(User u)
		{
			var screen = Phone.LogIn(u.Username, u.Pin);
			Phone.Until(() => HostScreen.PendingPrompt != null || screen.Text.Contains("Christmas Anthem"));
			return screen;
		}

		// The row menu of the one score the search box leaves.
		static string Sheet(HostScreen screen, string title)
		{
			screen.Execute("type filterText");
			screen.Execute("type filterText " + title);
			return screen.Execute("tap scoreEllipse");
		}

		static int Rows(HostScreen screen) => screen.Text.Split('\n').Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^\s+\*?\d+\) "));

		[Fact]
		public void SearchTabListsFiltersByTitleAndGenreAndOpensAScore()
		{
			var u = Phone.NewUser("home.", 2, more: x => x.GenreId = 2);
			var screen = LogIn(u);
			Assert.Contains("Top Scores of the Week", screen.Text);

			var text = screen.Execute("type filterText grace");
			Assert.Contains("Amazing Grace", text);
			Assert.DoesNotContain("Yesu Ye Ohene", text);

			screen.Execute("type filterText zzqx");
			Phone.Alert(screen, "Sorry, your search did not match any score.", null, "Inform our team now.");
			Assert.IsType<InformAdminAboutSearch>(HostScreen.TopPage);
			Assert.Contains("\"zzqx\"", screen.Text);
			screen.Execute("tap SendBtn");
			Phone.Alert(screen, "Success!", null, "OK");
			lock (Phone.Store.Sync)
				Assert.Contains(Phone.Store.Requests, r => r.Kind == "NotFound" && r.TitleOfScore == "zzqx" && r.ClientId == u.UserId);

			screen.Execute("type filterText");
			text = screen.Execute("tap favGenreBtn");
			Assert.Contains("Style: Hymns", text);
			Assert.Contains("Amazing Grace", text);
			Assert.DoesNotContain("Christmas Anthem", text);

			screen.Execute("tap See all genres");
			Assert.IsType<AllStyles>(HostScreen.TopPage);
			text = screen.Execute("row list 4");
			Assert.Contains("Style: Highlife", text);
			Assert.Contains("Highlife Medley", text);
			Assert.DoesNotContain("Amazing Grace", text);

			// the genre filter holds for that visit only: the next one lists and searches all top scores
			screen.Execute("tab 2");
			text = screen.Execute("tab 1");
			Assert.Contains("Top Scores of the Week", text);
			Assert.Contains("Christmas Anthem", text);
			Assert.Contains("Amazing Grace", screen.Execute("type filterText grace"));
			screen.Execute("type filterText");

			text = screen.Execute("refresh topScoreListView");
			Assert.Contains("Amazing Grace", text);
			Assert.Contains("Christmas Anthem", text);

			screen.Execute("type filterText christmas");
			screen.Execute("row topScoreListView 1");
			Assert.IsType<ScorePdf>(HostScreen.TopPage);
			Assert.Contains("christmas-anthem-staff.pdf", screen.Text);
		}

		[Fact]
		public void RowMenuAddsToWishListAndFavoritesAndOpensItsPages()
		{
			var u = Phone.NewUser("home.", 2);
			var screen = LogIn(u);

			Sheet(screen, "yesu");
			screen.Execute("Add to wishlist(purchase later)");
			Phone.Alert(screen, "Success", null, "OK");
			Sheet(screen, "yesu");
			screen.Execute("Add to favorites");
			Phone.Alert(screen, "Success", null, "OK");
			lock (Phone.Store.Sync)
			{
				Assert.Contains(Phone.Store.WishList, x => x.ClientId == u.UserId && x.ScoreId == Yesu);
				Assert.Contains(Phone.Store.Favorites, x => x.ClientId == u.UserId && x.ScoreId == Yesu);
			}

			Sheet(screen, "yesu");
			screen.Execute("About the song");
			Assert.Contains("Date uploaded", HostScreen.PendingPrompt.Message);
			screen.Execute("OK");

			Sheet(screen, "yesu");
			screen.Execute("Share");
			Assert.Contains(DeviceHost.Log, l => l.StartsWith("Share \"Share App\": https://play.google.example/"));

			foreach (var (entry, page) in new[] { ("About the composer/author", typeof(AboutComposer)), ("Get hard copy of score", typeof(GetHardCopies)),
				("Comments", typeof(ScoreComments)), ("Get staff PDF for myself", typeof(GetStaffForSelf)), ("Get other formats(mp3,xml,solfa,lyrics,etc)", typeof(BuyOtherFormats)) })
			{
				Sheet(screen, "yesu");
				screen.Execute(entry);
				Assert.IsType(page, HostScreen.TopPage);
				screen.Execute("back");
				Assert.IsType<PhotosPage>(HostScreen.TopPage);
			}
		}

		[Fact]
		public void AdvancedSearchShowsSearchResultsOnTheSearchTab()
		{
			var screen = LogIn(Phone.NewUser("home.", 2));
			screen.Execute("tap s1.png");
			Assert.IsType<AdvancedScoreSearch>(HostScreen.TopPage);
			screen.Execute("pick GenrePicker 3");
			var text = screen.Execute("tap SearchBtn");

			Assert.IsType<PhotosPage>(HostScreen.TopPage);
			Assert.Contains("Search Results", text);
			Assert.Contains("Yesu Ye Ohene", text);
			Assert.DoesNotContain("Amazing Grace", text);
		}

		[Fact]
		public void AccountMappedToAnotherDeviceOpensAccountInUseWhoseLoginLogsOut()
		{
			var u = Phone.NewUser("home.", 2);
			var screen = LogIn(u);
			lock (Phone.Store.Sync)
				u.DeviceId = "another-phone";
			try
			{
				Phone.Until(() => HostScreen.TopPage is AccountInUse && screen.Text.Contains("Account in use on another device"), 15);
				Phone.Until(() => DependencyService.Get<ISQLiteDb>().GetConnection().Table<SignUpModel>().CountAsync().Result == 0);
				screen.Execute("tap loginBtn");
				Assert.IsType<LoginPage>(HostScreen.TopPage);
			}
			finally
			{
				lock (Phone.Store.Sync)
					u.DeviceId = null;
			}
		}

		[Fact]
		public void PendingGiftAndExpiryPromptsFollowTheList()
		{
			var u = Phone.NewUser("home.", 1);
			var gift = new Sale { Id = Guid.NewGuid(), ClientId = u.UserId, ScoreId = Yesu, IsGift = true, GiftBy = Ama, PaidBy = "Free", StaffIncluded = true, CreatedDate = DateTime.Now };
			lock (Phone.Store.Sync)
				Phone.Store.Sales.Add(gift);
			var screen = LogIn(u);
			Phone.Alert(screen, "There are pending score staff for you", null, "Go to pending List");
			Assert.IsType<PendingDownloads>(HostScreen.TopPage);
			screen.Execute("back");
			Phone.Until(() => HostScreen.PendingPrompt != null);
			Phone.Alert(screen, "There are pending score staff for you", null, "Not interested, Delete All");
			Phone.Alert(screen, "You have chosen to DELETE all your pending scores. Proceed?", null, "Yes, Delete All");
			Assert.True(gift.Rejected);

			App.ExpiryPromptAnswered = false; // a new start of the app
			screen = LogIn(Phone.NewUser("home.", 3, more: x => x.SubscriptionExpiry = DateTime.Now.AddDays(5).AddHours(1)));
			Phone.Alert(screen, "Your account expires in 5 days time. Renew now?", null, "Renew Now");
			Assert.IsType<RenewSubsciption>(HostScreen.TopPage);
		}

		[Fact]
		public void StoreMenuOpensShopByRequestStateFavoritesWishlistScoreBookOfflineAndHardCopies()
		{
			var u = Phone.NewUser("home.", 3);
			var screen = LogIn(u);
			screen.Execute("tab 2");
			screen.Execute("row list 1");
			Assert.IsType<InitiateShopRequest>(HostScreen.TopPage);
			screen.Execute("back");
			var request = new ShopRequest { Id = Guid.NewGuid(), ClientId = u.UserId, Phone = u.Phone, Email = u.Email, RequestDate = DateTime.Now, ExpectedApprovalDate = DateTime.Now.AddDays(7) };
			lock (Phone.Store.Sync)
				Phone.Store.ShopRequests.Add(request);
			screen.Execute("row list 1");
			Assert.IsType<PendingAuth>(HostScreen.TopPage);
			screen.Execute("back");
			lock (Phone.Store.Sync)
				request.IsApproved = true;
			screen.Execute("row list 1");
			Assert.IsType<ChooseTask>(HostScreen.TopPage);
			screen.Execute("back");

			foreach (var (row, page) in new[] { (2, typeof(FavoritesList)), (3, typeof(MyWishList)), (5, typeof(GetHardCopies)) })
			{
				screen.Execute("row list " + row);
				Assert.IsType(page, HostScreen.TopPage);
				screen.Execute("back");
			}
			screen.Execute("offline");
			screen.Execute("row list 4");
			Assert.IsType<ScoreBookHome>(HostScreen.TopPage);
		}

		[Fact]
		public void FavoritesAndWishListListNewestFirstFilterOpenAndRemove()
		{
			var u = Phone.NewUser("home.", 2);
			lock (Phone.Store.Sync)
				foreach (var list in new[] { Phone.Store.Favorites, Phone.Store.WishList })
				{
					list.Add(new Item { Id = Guid.NewGuid(), ClientId = u.UserId, ScoreId = Yesu, CreatedDate = DateTime.Now.AddDays(-3) });
					list.Add(new Item { Id = Guid.NewGuid(), ClientId = u.UserId, ScoreId = Anthem, CreatedDate = DateTime.Now.AddDays(-1) });
				}
			var screen = LogIn(u);
			screen.Execute("tab 2");
			foreach (var (row, kept) in new[] { (2, Phone.Store.Favorites), (3, Phone.Store.WishList) })
			{
				var text = screen.Execute("row list " + row);
				Assert.True(text.IndexOf("Christmas Anthem") < text.IndexOf("Yesu Ye Ohene"));
				text = screen.Execute("type searchTxt yesu");
				Assert.DoesNotContain("Christmas Anthem", text);
				screen.Execute("row list 1");
				Assert.IsType<ScorePdf>(HostScreen.TopPage);
				screen.Execute("back");
				screen.Execute("tap Remove");
				lock (Phone.Store.Sync)
					Assert.Equal(new[] { Anthem }, kept.Where(x => x.ClientId == u.UserId).Select(x => x.ScoreId));
				screen.Execute("back");
			}
		}

		[Fact]
		public void AlertsListFiftyAtATimeLoadMoreFilterAndMarkRead()
		{
			var u = Phone.NewUser("home.", 2);
			lock (Phone.Store.Sync)
			{
				for (int i = 0; i < 54; i++)
					Phone.Store.Notifications.Add(new Notification { Id = Guid.NewGuid(), ClientId = u.UserId, NotificationTypeId = 5, Message = "view " + i, CreatedDate = DateTime.Now.AddMinutes(-i) });
				Phone.Store.Notify(u.UserId, 3, "Kofi commented on your score");
			}
			var screen = LogIn(u);
			screen.Execute("tab 3");
			Assert.Equal(50, Rows(screen));
			Assert.Contains("Load More", screen.Text);

			screen.Execute("tap LoadMoreBtn");
			Assert.Equal(55, Rows(screen));
			Assert.DoesNotContain("Load More", screen.Text);

			screen.Execute("type notificationSearchTxt comment");
			Assert.Equal(1, Rows(screen));
			screen.Execute("row notificationsGrid 1");
			Assert.Equal("Kofi commented on your score", HostScreen.PendingPrompt.Message);
			screen.Execute("OK");
			Assert.Contains("| Read", screen.Text);
			Phone.Until(() => Phone.Store.Notifications.Single(n => n.ClientId == u.UserId && n.NotificationTypeId == 3).IsRead);
		}

		[Fact]
		public void ProfileShowsTheServerProfileEditsBioAndOpensItsPages()
		{
			var u = Phone.NewUser("home.", 3, more: x => { x.About = "Alto in the choir."; x.Followers.Add(Ama); });
			lock (Phone.Store.Sync)
				Phone.Store.ShopRequests.Add(new ShopRequest { Id = Guid.NewGuid(), ClientId = u.UserId, RequestDate = DateTime.Now, IsApproved = true });
			var screen = LogIn(u);
			var text = screen.Execute("tab 5");
			Assert.Contains("\"" + u.Fname + " " + u.Lname + "\"", text);
			Assert.Contains("\"Alto in the choir.\"", text);
			Assert.Contains("\"" + u.Email + "\"", text);

			screen.Execute("tap Alto in the choir.");
			Phone.Alert(screen, "Biography", null, "OK");
			screen.Execute("tap Edit");
			Assert.IsType<EditAboutMe>(HostScreen.TopPage);
			screen.Execute("type aboutTxt Alto & soprano coach, 20+ years");
			screen.Execute("tap SaveBtn");
			Phone.Alert(screen, "Success!", null, "OK");
			Assert.Equal("Alto & soprano coach, 20+ years", u.About);
			Assert.Contains("\"Alto & soprano coach, 20+ years\"", screen.Text);

			var followers = screen.Text.Split('\n').First(l => l.EndsWith("\"1\" (tap)"));
			screen.Execute("tap " + followers.Substring(1, followers.IndexOf(']') - 1));
			Assert.Equal("Ama Owusu", HostScreen.PendingPrompt.Message);
			screen.Execute("OK");

			screen.Execute("tap Edit Profile");
			Assert.IsType<EditBioData>(HostScreen.TopPage);
			Assert.Contains("\"" + u.Username + "\"", screen.Text);
			screen.Execute("back");

			screen.Execute("tap settings.png");
			Assert.IsType<SettingsHome>(HostScreen.TopPage);
			screen.Execute("back");
			screen.Execute("tap privacy.png");
			Assert.Contains("Images/privacy-policy.pdf", screen.Text);
			screen.Execute("back");
			screen.Execute("tap terms.png");
			Assert.Contains("Images/terms-and-conditions.pdf", screen.Text);
			screen.Execute("back");

			screen.Execute("tap telephone.png");
			Assert.IsType<ContactUs>(HostScreen.TopPage);
			foreach (var channel in new[] { "+233302000000", "support@contact.example", "https://wa.me.example/233302000000", "https://twitter.example/elnovik", "https://facebook.example/elnovik", "https://t.me.example/elnovik" })
				screen.Execute("tap " + channel);
			Assert.Contains("Phone dialer: +233302000000", DeviceHost.Log);
			Assert.Contains("Launcher opens mailto:support@contact.example?subject=Subject&body=", DeviceHost.Log);
			Assert.Equal(5, DeviceHost.Log.Count(l => l.StartsWith("Launcher opens ")));
		}

		[Fact]
		public void SearchTabRefusalsAndRetry()
		{
			var free = Phone.NewUser("home.", 1);
			var screen = LogIn(free);
			Assert.DoesNotContain("Add to favorites", Sheet(screen, "yesu"));
			screen.Execute("Close");

			screen.Execute("type filterText zzqy");
			screen.Execute("Inform our team now.");
			screen.Execute("type TitleTxt");
			screen.Execute("tap SendBtn");
			Phone.Alert(screen, "Error", null, "OK");
			Assert.Equal(Color.DarkKhaki, HostScreen.TopPage.FindByName<VisualElement>("TitleTxt").BackgroundColor);
			lock (Phone.Store.Sync)
				Assert.DoesNotContain(Phone.Store.Requests, r => r.ClientId == free.UserId);
			screen.Execute("back");

			var u = Phone.NewUser("home.", 2);
			lock (Phone.Store.Sync)
				Phone.Store.WishList.Add(new Item { Id = Guid.NewGuid(), ClientId = u.UserId, ScoreId = Yesu, CreatedDate = DateTime.Now });
			screen = LogIn(u);
			Sheet(screen, "yesu");
			screen.Execute("Add to wishlist(purchase later)");
			Phone.Alert(screen, "Info", null, "OK");

			screen.Execute("tap s1.png");
			screen.Execute("pick GenrePicker 2");
			screen.Execute("tap SearchBtn");
			Phone.Alert(screen, "No results", null, "OK");
			screen.Execute("offline");
			screen.Execute("tap SearchBtn");
			Phone.Alert(screen, "Connection Error", null, "OK");
			screen.Execute("back");
			screen.Execute("type filterText");
			screen.Execute("row topScoreListView 1");
			Phone.Alert(screen, "No connection", null, "OK");

			// Started offline with the saved user: the retry line reloads the list, and the search box then finds in it.
			App.HasSubscriptionExpired = false;
			StartTempPage.AccountSuspended = false;
			DeviceHost.Reset();
			screen = HostScreen.Start(() => new App());
			Phone.Until(() => HostScreen.TopPage is PhotosPage);
			Assert.Contains("click to retry", screen.Text);
			screen.Execute("online");
			Assert.Contains("Christmas Anthem", screen.Execute("tap click to retry"));
			var text = screen.Execute("type filterText christmas");
			Assert.Null(HostScreen.PendingPrompt);
			Assert.Contains("Christmas Anthem", text);
			Assert.DoesNotContain("Yesu Ye Ohene", text);
		}

		[Fact]
		public void SearchTabWithoutGenresKeepsTheCarouselInRangeAndAGoneUploaderShowsAnError()
		{
			var orphan = new Score { ScoreId = Guid.NewGuid(), Title = "Orphan Psalm", GenreId = 1, PriceId = 2, UploadDate = DateTime.Now, UploadedById = Guid.NewGuid(), Staff = "x.pdf", IsApproved = true };
			lock (Phone.Store.Sync)
				Phone.Store.Scores.Add(orphan);
			try
			{
				var u = Phone.NewUser("home.", 2);
				var screen = Phone.Start();
				Phone.Drop("GetGenreList");
				screen.Execute("type UsernameTxt " + u.Username);
				screen.Execute("type PasswordEntry " + u.Pin);
				screen.Execute("tap LoginBtn");
				Phone.Until(() => screen.Text.Contains("Orphan Psalm"));
				screen.Execute("wait 11");
				Assert.Equal(0, HostScreen.TopPage.FindByName<CarouselView>("carousel").Position);

				Sheet(screen, "orphan");
				screen.Execute("About the composer/author");
				Phone.Alert(screen, "Error");
				Assert.Empty(screen.Errors);
			}
			finally
			{
				lock (Phone.Store.Sync)
					Phone.Store.Scores.Remove(orphan);
			}
		}

		[Fact]
		public void ProfileTapsBeforeTheProfileHasLoadedDoNotCrash()
		{
			var u = Phone.NewUser("home.", 2);
			var loaded = new System.Threading.ManualResetEventSlim();
			var screen = Phone.Start();
			Phone.Store.Drops = path => path.Contains("getclientprofile") && !loaded.Wait(60000); // a slow server: the profile comes late
			screen.Execute("type UsernameTxt " + u.Username);
			screen.Execute("type PasswordEntry " + u.Pin);
			screen.Execute("tap LoginBtn");
			var text = screen.Execute("tab 5");
			var taps = text.Split('\n').Where(l => l.EndsWith("(tap)")).Select(l => l.Substring(1, l.IndexOf(']') - 1)).ToArray();
			// the privacy tile, the about text and the followers count
			foreach (var tap in new[] { "privacy.png", taps[0], taps[2] })
				screen.Execute("tap " + tap);
			loaded.Set();
			Assert.Empty(screen.Errors);
		}

		[Fact]
		public void StoreMenuRefusals()
		{
			var screen = LogIn(Phone.NewUser("home.", 1));
			screen.Execute("tab 2");
			screen.Execute("row list 2");
			Phone.Alert(screen, "Access denied", null, "OK");

			screen = LogIn(Phone.NewUser("home.", 2));
			screen.Execute("tab 2");
			screen.Execute("row list 1");
			Assert.Equal("You must be a PREMIUM or PRO subscriber to access this feature", HostScreen.PendingPrompt.Message);
			screen.Execute("OK");
			screen.Execute("offline");
			foreach (var row in new[] { 1, 2, 3, 5 })
			{
				screen.Execute("row list " + row);
				Phone.Alert(screen, "No connection", null, "OK");
			}
			Assert.IsType<AlbumPage>(HostScreen.TopPage);
		}
	}
}
