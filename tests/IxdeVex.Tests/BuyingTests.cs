using System;
using System.IO;
using System.Linq;
using System.Threading;
using IxdeVex.Views.BottomNav;
using IxdeVex.Views.BottomNav.Dashboard01;
using IxdeVex.Views.CardPayment;
using IxdeVex.Views.GiftPayments;
using Xamarin.Forms;
using Xamarin.Forms.Host;
using Xunit;
using SUser = ElnoVikServer.User;

namespace IxdeVex.Tests
{
	// Issue 5: the score page, buying for self / others / groups, hard copies, payments (Paystack MoMo, Flutterwave card)
	// and DownloadFiles. Each test uses its own users: purchases, favourites and gifts change server state.
	public class BuyingTests
	{
		static readonly Guid AmazingGrace = Guid.Parse("a1000000-0000-4000-8000-000000000001");
		static readonly Guid Yesu = Guid.Parse("a1000000-0000-4000-8000-000000000002");
		static readonly Guid Highlife = Guid.Parse("a1000000-0000-4000-8000-000000000003");

		static ElnoVikServer.Sale[] Sales(Guid clientId)
		{
			lock (Phone.Store.Sync)
				return Phone.Store.Sales.Where(s => s.ClientId == clientId).ToArray();
		}

		static ScoreBookItem[] LocalRows(Guid scoreId)
		{
			var db = DependencyService.Get<ISQLiteDb>().GetConnection();
			db.CreateTableAsync<ScoreBookItem>().Wait();
			return db.Table<ScoreBookItem>().ToListAsync().Result.Where(r => r.ScoreId == scoreId.ToString()).ToArray();
		}

		// Opens the score from the home page's top scores list (the list order follows the views).
		static void OpenScore(HostScreen screen, string title)
		{
			Phone.Until(() => HostScreen.TopPage is PhotosPage && screen.Text.Contains(") " + title + " |"));
			var lines = screen.Text.Split('\n').ToList();
			int at = lines.FindIndex(l => l.Contains(") " + title + " |"));
			var list = lines.Take(at).Last(l => l.StartsWith("[") && l.Contains("] list"));
			screen.Execute("row " + list.Substring(1, list.IndexOf(']') - 1) + " " + lines[at].Trim().Split(')')[0]);
			Phone.Until(() => HostScreen.TopPage is ScorePdf);
			Assert.Contains(title, screen.Text);
		}

		static HostScreen LogInAndOpen(SUser u, string title)
		{
			var screen = Phone.LogIn(u.Username, u.Pin);
			OpenScore(screen, title);
			return screen;
		}

		static void Sheet(HostScreen screen, string choice, string target = null)
		{
			screen.Execute("tap ellipse.png");
			screen.Execute(choice);
			if (target != null)
				screen.Execute(target);
		}

		// Waits for DownloadFiles to finish and returns to the home tabs (the page then stops listening to the downloader).
		static void DownloadsCompleted(HostScreen screen)
		{
			Phone.Until(() => HostScreen.TopPage is DownloadFiles && screen.Text.Contains("Success! All downloads completed"), 60);
			screen.Execute("tap Back");
			Assert.IsType<BottomNavigationPage>(((NavigationPage)HostScreen.RootPage).CurrentPage);
		}

		static void AssertEncrypted(ScoreBookItem row)
		{
			Assert.StartsWith("ENC_", row.EncryptedFileName);
			string folder = Path.Combine(Utils.GetBasePath(), "ElnoVik");
			var stored = File.ReadAllBytes(Path.Combine(folder, row.EncryptedFileName));
			Assert.NotEqual(File.ReadAllBytes(Phone.Store.FilePath(row.ResourceServerReference)), stored);
			Assert.False(File.Exists(Path.Combine(folder, row.ResourceServerReference)));
		}

		[Fact]
		public void ScorePdfShowsThePlanPagesCountsTheViewAndRunsItsActions()
		{
			var free = Phone.NewUser("buyer", 1);
			var screen = LogInAndOpen(free, "Yesu Ye Ohene");
			Assert.Contains("Images/yesu-ye-ohene-page1.pdf", screen.Text);
			Assert.Contains("Subscribe to view all pages", screen.Text);
			screen.Execute("back"); // the page stops listening to the downloader when it leaves

			var u = Phone.NewUser("buyer", 2);
			screen = LogInAndOpen(u, "Yesu Ye Ohene");
			Assert.Contains("Images/yesu-ye-ohene-staff.pdf", screen.Text);
			Assert.DoesNotContain("Subscribe to view all pages", screen.Text);
			lock (Phone.Store.Sync)
				Assert.Contains(Phone.Store.ViewLog, v => v.ClientId == u.UserId && v.ScoreId == Yesu);

			screen.Execute("tap fav.png");
			Phone.Alert(screen, "Success");
			Assert.DoesNotContain("fav.png", screen.Text);
			screen.Execute("tap wishlist.png");
			Phone.Alert(screen, "Success");
			lock (Phone.Store.Sync)
			{
				Assert.Single(Phone.Store.Favorites, f => f.ClientId == u.UserId && f.ScoreId == Yesu);
				Assert.Single(Phone.Store.WishList, f => f.ClientId == u.UserId && f.ScoreId == Yesu);
			}
			screen.Execute("tap wishlist.png");
			Phone.Alert(screen, "Info", "already in your wishlist");
			Assert.Contains("Share \"Share App\"", screen.Execute("tap share.png"));

			screen.Execute("tap mp3.png");
			Phone.Until(() => screen.Text.Contains("yesu-ye-ohene-voice.mp3 (Playing)"));
			screen.Execute("tap sw.png");
			Phone.Until(() => screen.Text.Contains("yesu-ye-ohene.mid (Playing)"));
			screen.Execute("tap stop.png");
			Assert.Contains("yesu-ye-ohene.mid (Stopped)", screen.Text);

			Sheet(screen, "About the song");
			Phone.Alert(screen, "About Score", "Date uploaded:");
			Sheet(screen, "About the composer/author");
			Phone.Until(() => HostScreen.TopPage is AboutComposer && screen.Text.Contains("Yaw Boateng"));
			Assert.Contains("yaw@mail.example", screen.Text);
			screen.Execute("back");
			Sheet(screen, "Comments");
			Phone.Until(() => HostScreen.TopPage is ScoreComments);
			Assert.Contains("home/scorecomments?scoreId=" + Yesu + "&clientId=" + u.UserId, screen.Text);
		}

		[Fact]
		public void FreeStaffPdfIsRecordedDownloadedAndStoredEncrypted()
		{
			var u = Phone.NewUser("buyer", 2);
			var screen = LogInAndOpen(u, "Amazing Grace (SATB)");
			int before = LocalRows(AmazingGrace).Length;
			screen.Execute("tap download.png");
			DownloadsCompleted(screen);

			var sale = Assert.Single(Sales(u.UserId));
			Assert.Equal(("Free", true, false), (sale.PaidBy, sale.StaffIncluded, sale.SolfaIncluded));
			var rows = LocalRows(AmazingGrace);
			Assert.Equal(before + 1, rows.Length);
			Assert.Equal("amazing-grace-staff.pdf", rows.Last().ResourceServerReference);
			AssertEncrypted(rows.Last());
		}

		[Fact]
		public void PaidStaffPdfByMobileMoneyIsRecordedOnceTheTransactionIsPaid()
		{
			var u = Phone.NewUser("buyer", 2);
			var screen = LogInAndOpen(u, "Highlife Medley");
			screen.Execute("tap download.png");
			Assert.IsType<GetStaffForSelf>(HostScreen.TopPage);
			Assert.Contains("\"GHS9.00\"", screen.Text);
			Assert.Contains("1 Mobile Money", screen.Text);
			Assert.DoesNotContain("Card", screen.Text);
			screen.Execute("pick PayByPicker 1");
			screen.Execute("tap CONTINUE");

			ElnoVikServer.PaystackTx tx = null;
			Phone.Until(() => HostScreen.TopPage is MomoPay && (tx = Phone.Store.PaystackTransactions.LastOrDefault(t => t.Email == u.Email)) != null);
			Assert.Equal((900m, "GHS"), (tx.Amount, tx.Currency));
			Assert.Contains("paystack/checkout/" + tx.AccessCode, screen.Text);
			Phone.MarkPaid(tx);
			DownloadsCompleted(screen);

			var sale = Assert.Single(Sales(u.UserId));
			Assert.Equal(("MOMO", "0241234567", 9m, 1m), (sale.PaidBy, sale.DebitNumber, sale.AmountDue, sale.Discount));
			var row = LocalRows(Highlife).Last();
			Assert.Equal(("MOMO", "0241234567"), (row.PaidBy, row.DebitPhoneNumber));
			AssertEncrypted(row);
		}

		[Fact]
		public void OtherFormatsFreeAreDownloadedAndPaidOnesGoThroughCardWithTheDiscount()
		{
			var u = Phone.NewUser("buyer", 4, 227);
			var screen = LogInAndOpen(u, "Amazing Grace (SATB)");
			Sheet(screen, "Get other formats(mp3,xml,solfa,lyrics,etc)");
			Assert.IsType<BuyOtherFormats>(HostScreen.TopPage);
			Assert.DoesNotContain("Pay by", screen.Text);
			screen.Execute("toggle solfaCkbx");
			screen.Execute("tap CONTINUE");
			DownloadsCompleted(screen);
			var free = Assert.Single(Sales(u.UserId));
			Assert.Equal(("Free", false, true), (free.PaidBy, free.StaffIncluded, free.SolfaIncluded));

			OpenScore(screen, "Yesu Ye Ohene");
			Sheet(screen, "Get other formats(mp3,xml,solfa,lyrics,etc)");
			Phone.Until(() => screen.Text.Contains("USD1.20"));
			Assert.Contains("USD0.80", screen.Text);
			Assert.Contains("USD0.40", screen.Text);
			int before = LocalRows(Yesu).Length, graceRows = LocalRows(AmazingGrace).Length;
			screen.Execute("toggle solfaCkbx");
			screen.Execute("toggle voiceCkbx");
			screen.Execute("pick PayByPicker 1");
			screen.Execute("tap CONTINUE");

			ElnoVikServer.FlutterTx tx = null;
			Phone.Until(() => HostScreen.TopPage is AddCardPage && (tx = Phone.Store.FlutterTransactions.LastOrDefault(t => t.CustomerEmail == u.Email)) != null);
			Assert.Equal((1.40m, "USD"), (tx.Amount, tx.Currency));
			Phone.MarkPaid(tx);
			DownloadsCompleted(screen);

			var sale = Sales(u.UserId).Single(s => s.ScoreId == Yesu);
			Assert.Equal(("CARD", "553188****2950", true, 1.40m), (sale.PaidBy, sale.CardNumber, sale.IsDollarPayment, sale.AmountDue));
			Assert.True(sale.SolfaIncluded && sale.HumanRecordingIncluded && !sale.LyricsIncluded && !sale.StaffIncluded);
			var rows = LocalRows(Yesu).Skip(before).ToArray();
			Assert.Equal(new[] { "yesu-ye-ohene-solfa.pdf", "yesu-ye-ohene-voice.mp3" }, rows.Select(r => r.ResourceServerReference));
			Assert.All(rows, r => Assert.Equal(("CARD", "553188****2950", (string)null), (r.PaidBy, r.CardNumber, r.CCV)));
			Assert.Equal(graceRows, LocalRows(AmazingGrace).Length); // the first DownloadFiles no longer listens

		}

		[Fact]
		public void DownloadRetriedWhileTheFirstFilesStillArriveStoresEachFileOnce()
		{
			var u = Phone.NewUser("buyer", 4, 227);
			var screen = LogInAndOpen(u, "Amazing Grace (SATB)");
			Sheet(screen, "Get other formats(mp3,xml,solfa,lyrics,etc)");
			screen.Execute("toggle solfaCkbx");
			screen.Execute("toggle lyricsCkbx");
			int before = LocalRows(AmazingGrace).Length, solfa = 0, lyrics = 0;

			// the solfa is lost once, and the lyrics of the first round only come in after the user has retried
			var retried = new ManualResetEventSlim();
			Phone.Store.Drops = path =>
			{
				if (path.Contains("solfa") && Interlocked.Increment(ref solfa) > 1)
					retried.Set();
				else if (path.Contains("lyrics") && Interlocked.Increment(ref lyrics) == 1 && retried.Wait(60000))
					Thread.Sleep(1000);
				return path.Contains("solfa") && solfa == 1;
			};
			screen.Execute("tap CONTINUE");
			Phone.Alert(screen, "Download Error");
			screen.Execute("tap RetryBtn");
			DownloadsCompleted(screen);
			Assert.Equal(before + 2, LocalRows(AmazingGrace).Length);
		}

		static void PickBeneficiaries(HostScreen screen, params SUser[] users)
		{
			Phone.Until(() => HostScreen.TopPage is GetScoreForOtherUsers && screen.Text.Contains("button \"Add\""));
			foreach (var b in users)
			{
				screen.Execute("type userSearchTxt " + b.Username);
				screen.Execute("tap Add");
			}
			screen.Execute("tap Continue");
			Assert.IsType<ConfirmGiftPurchase>(HostScreen.TopPage);
		}

		[Fact]
		public void GiftsToUsersFreeAndPaidByCardPostOnePurchasePerUser()
		{
			var giver = Phone.NewUser("buyer", 4, 227);
			var basic = Phone.NewUser("buyer", 2);
			var freeUser = Phone.NewUser("buyer", 1);
			var screen = LogInAndOpen(giver, "Amazing Grace (SATB)");
			Sheet(screen, "Get staff PDF for other user(s) or group(s)", "Individual Users");
			PickBeneficiaries(screen, basic, freeUser);
			screen.Execute("tap Continue");
			Phone.Alert(screen, "Success", "notified by SMS");
			Assert.IsType<BottomNavigationPage>(((NavigationPage)HostScreen.RootPage).CurrentPage);
			foreach (var b in new[] { basic, freeUser })
				Assert.Equal(("Free", true, giver.UserId), Sales(b.UserId).Select(s => (s.PaidBy, s.IsGift, s.GiftBy.Value)).Single());

			OpenScore(screen, "Yesu Ye Ohene");
			Sheet(screen, "Get staff PDF for other user(s) or group(s)", "Individual Users");
			PickBeneficiaries(screen, basic, freeUser);
			Assert.Contains("\"4.00\"", screen.Text);
			Assert.Contains("\"0.20\"", screen.Text);
			Assert.Contains("\"3.80\"", screen.Text);
			screen.Execute("pick PayByPicker 1");
			screen.Execute("tap Continue");

			ElnoVikServer.FlutterTx tx = null;
			Phone.Until(() => HostScreen.TopPage is GiftCardPay && (tx = Phone.Store.FlutterTransactions.LastOrDefault(t => t.CustomerEmail == giver.Email)) != null);
			Assert.Equal((3.80m, "USD"), (tx.Amount, tx.Currency));
			Phone.MarkPaid(tx);
			Phone.Alert(screen, "Success", "notified by SMS");

			var paid = new[] { basic, freeUser }.Select(b => Sales(b.UserId).Single(s => s.ScoreId == Yesu)).ToArray();
			Assert.All(paid, s => Assert.Equal(("Card", "MASTERCARD", true, true), (s.PaidBy, s.CardType, s.IsDollarPayment, s.IsGift)));
			Assert.Equal(new[] { 1.80m, 2.00m }, paid.Select(s => s.AmountDue));
			Assert.All(paid, s => Assert.Equal(tx.TxRef, s.TransReference));
			lock (Phone.Store.Sync)
				Assert.Equal(2, Phone.Store.SmsOutbox.Count(m => m.To == basic.Phone && m.Text.Contains("Yesu Ye Ohene")) + Phone.Store.SmsOutbox.Count(m => m.To == freeUser.Phone && m.Text.Contains("Yesu Ye Ohene")));
		}

		[Fact]
		public void GiftsToGroupsFreeAndPaidByMobileMoneyReachEveryMember()
		{
			var owner = Phone.NewUser("buyer", 2);
			var members = new[] { Phone.NewUser("buyer", 2), Phone.NewUser("buyer", 1) };
			var group = new ElnoVikServer.Group { GroupId = Guid.NewGuid(), CreatedBy = owner.UserId, GroupName = "Choir " + owner.Username, CreatedDate = DateTime.Now };
			group.Members.AddRange(members.Select(m => new ElnoVikServer.GroupMember { Id = Guid.NewGuid(), ClientId = m.UserId, CreatedDate = DateTime.Now }));
			lock (Phone.Store.Sync)
				Phone.Store.Groups.Add(group);

			var screen = LogInAndOpen(owner, "Amazing Grace (SATB)");
			Sheet(screen, "Get staff PDF for other user(s) or group(s)", "Groups");
			Phone.Until(() => HostScreen.TopPage is GetScoreForGroup && screen.Text.Contains(group.GroupName));
			screen.Execute("tap Add");
			screen.Execute("tap Continue");
			Phone.Until(() => HostScreen.TopPage is ConfirmGroupPurchase);
			screen.Execute("tap Continue");
			Phone.Alert(screen, "Success", "notified by SMS");
			Assert.All(members, m => Assert.Equal("Free", Sales(m.UserId).Single(s => s.ScoreId == AmazingGrace).PaidBy));

			OpenScore(screen, "Highlife Medley");
			Sheet(screen, "Get staff PDF for other user(s) or group(s)", "Groups");
			Phone.Until(() => HostScreen.TopPage is GetScoreForGroup && screen.Text.Contains(group.GroupName));
			screen.Execute("tap Add");
			screen.Execute("tap Continue");
			Phone.Until(() => HostScreen.TopPage is ConfirmGroupPurchase);
			Assert.Contains("| 2 | 20.00 | 1.00 | 19.00", screen.Text);
			screen.Execute("pick PayByPicker 1");
			screen.Execute("tap Continue");

			ElnoVikServer.PaystackTx tx = null;
			Phone.Until(() => HostScreen.TopPage is GiftMomoPay && (tx = Phone.Store.PaystackTransactions.LastOrDefault(t => t.Email == owner.Email)) != null);
			Assert.Equal(1900m, tx.Amount);
			Phone.MarkPaid(tx);
			Phone.Alert(screen, "Success", "notified by SMS");
			Assert.All(members, m => Assert.Equal(("Momo", "0241234567", owner.UserId),
				Sales(m.UserId).Where(s => s.ScoreId == Highlife).Select(s => (s.PaidBy, s.DebitNumber, s.GiftBy.Value)).Single()));
			Assert.All(members, m => Assert.Equal(tx.Reference, Sales(m.UserId).Single(s => s.ScoreId == Highlife).TransReference));
		}

		[Fact]
		public void GiftsThatFailAfterThePaymentSaySoAndStillReachTheOtherBeneficiaries()
		{
			// by card: the first beneficiary's account is gone by the time the payment is made
			var giver = Phone.NewUser("buyer", 4, 227);
			var gone = Phone.NewUser("buyer", 2);
			var kept = Phone.NewUser("buyer", 2);
			var screen = LogInAndOpen(giver, "Yesu Ye Ohene");
			Sheet(screen, "Get staff PDF for other user(s) or group(s)", "Individual Users");
			PickBeneficiaries(screen, gone, kept);
			screen.Execute("pick PayByPicker 1");
			screen.Execute("tap Continue");
			ElnoVikServer.FlutterTx card = null;
			Phone.Until(() => HostScreen.TopPage is GiftCardPay && (card = Phone.Store.FlutterTransactions.LastOrDefault(t => t.CustomerEmail == giver.Email)) != null);
			lock (Phone.Store.Sync)
				Phone.Store.Users.Remove(gone);
			Phone.MarkPaid(card);
			Phone.Alert(screen, "Error", "User not found");
			Assert.Equal(card.TxRef, Sales(kept.UserId).Single().TransReference);

			// by mobile money: the connection drops while the gift is posted
			var u = Phone.NewUser("buyer", 2);
			screen = LogInAndOpen(u, "Yesu Ye Ohene");
			Sheet(screen, "Get staff PDF for other user(s) or group(s)", "Individual Users");
			PickBeneficiaries(screen, kept);
			screen.Execute("pick PayByPicker 1");
			screen.Execute("tap Continue");
			ElnoVikServer.PaystackTx momo = null;
			Phone.Until(() => HostScreen.TopPage is GiftMomoPay && (momo = Phone.Store.PaystackTransactions.LastOrDefault(t => t.Email == u.Email)) != null);
			Phone.Drop("/api/App/AddPurchase");
			Phone.MarkPaid(momo);
			Phone.Alert(screen, "Error");
			Assert.Empty(screen.Errors);
		}

		[Fact]
		public void HardCopyRequestIsSent()
		{
			var u = Phone.NewUser("buyer", 2);
			var screen = LogInAndOpen(u, "Yesu Ye Ohene");
			Sheet(screen, "Get hard copy of score");
			Phone.Until(() => HostScreen.TopPage is GetHardCopies && screen.Text.Contains("-Composer-"));
			Assert.Contains("TitleTxt \"Yesu Ye Ohene\"", screen.Text);
			screen.Execute("type copies 3");
			screen.Execute("pick genrePicker 1");
			screen.Execute("tap Send Request");
			Phone.Alert(screen, "Success!");
			Assert.IsType<ScorePdf>(HostScreen.TopPage);
			lock (Phone.Store.Sync)
				Assert.Single(Phone.Store.Requests, r => r.Kind == "HardCopy" && r.ClientId == u.UserId && r.TitleOfScore == "Yesu Ye Ohene" && r.NumberOfCopies == 3 && r.GenreId != null);
			screen.Execute("back");
		}

		[Fact]
		public void BuyingRefusalsAndAnUnpaidMobileMoneyPaymentThatKeepsWaiting()
		{
			var free = Phone.NewUser("buyer", 1);
			lock (Phone.Store.Sync)
				Phone.Store.Groups.Add(new ElnoVikServer.Group { GroupId = Guid.NewGuid(), CreatedBy = free.UserId, GroupName = "Empty " + free.Username, CreatedDate = DateTime.Now });
			var screen = LogInAndOpen(free, "Amazing Grace (SATB)");
			screen.Execute("tap download.png");
			Phone.Alert(screen, "Not allowed", "Free scores are for subscribed users only");
			Sheet(screen, "Get other formats(mp3,xml,solfa,lyrics,etc)");
			Phone.Alert(screen, "Not allowed");
			// the server refuses a gift to a group without members: the page says so instead of "Success"
			Sheet(screen, "Get staff PDF for other user(s) or group(s)", "Groups");
			Phone.Until(() => HostScreen.TopPage is GetScoreForGroup && screen.Text.Contains("Empty " + free.Username));
			screen.Execute("tap Continue");
			Phone.Alert(screen, "No beneficiary");
			screen.Execute("tap Add");
			screen.Execute("tap Continue");
			Phone.Until(() => HostScreen.TopPage is ConfirmGroupPurchase);
			screen.Execute("tap Continue");
			Phone.Alert(screen, "Error", "no members");
			Assert.Empty(Sales(free.UserId));

			var u = Phone.NewUser("buyer", 2);
			screen = LogInAndOpen(u, "Highlife Medley");
			Sheet(screen, "Get other formats(mp3,xml,solfa,lyrics,etc)");
			Phone.Alert(screen, "No other format exist");
			Sheet(screen, "Get staff PDF for other user(s) or group(s)", "Groups");
			Phone.Alert(screen, "No group", "No group found");
			Sheet(screen, "Get staff PDF for other user(s) or group(s)", "Individual Users");
			Phone.Until(() => screen.Text.Contains("button \"Add\""));
			screen.Execute("tap Continue");
			Phone.Alert(screen, "No beneficiary");
			screen.Execute("back");

			Sheet(screen, "Get hard copy of score");
			Phone.Until(() => HostScreen.TopPage is GetHardCopies && screen.Text.Contains("-Composer-"));
			screen.Execute("type TitleTxt ");
			screen.Execute("tap Send Request");
			Phone.Alert(screen, "Error", "title of score");
			screen.Execute("type TitleTxt Highlife Medley");
			screen.Execute("tap Send Request");
			Phone.Alert(screen, "Error", "number of copies");
			foreach (var bad in new[] { "0", "-2", "two" })
			{
				screen.Execute("type copies " + bad);
				screen.Execute("tap Send Request");
				Phone.Alert(screen, "Error", "Invalid value for copies");
			}
			screen.Execute("back");
			screen.Execute("back");

			OpenScore(screen, "Yesu Ye Ohene");
			Sheet(screen, "Get other formats(mp3,xml,solfa,lyrics,etc)");
			Phone.Until(() => HostScreen.TopPage is BuyOtherFormats && screen.Text.Contains("GHS2.00"));
			screen.Execute("tap CONTINUE");
			Phone.Alert(screen, "No selection");
			screen.Execute("toggle solfaCkbx");
			screen.Execute("tap CONTINUE");
			Phone.Alert(screen, "Payment method");
			screen.Execute("back");

			screen.Execute("tap download.png");
			screen.Execute("tap CONTINUE");
			Phone.Alert(screen, "Info", "Indicate your payment method");
			screen.Execute("pick PayByPicker 1");
			screen.Execute("tap CONTINUE");
			// unpaid: the page keeps polling the backend and nothing is recorded
			Phone.Until(() => HostScreen.TopPage is MomoPay && Phone.Store.PaystackTransactions.Any(t => t.Email == u.Email));
			Phone.Until(() => ((MomoPay)HostScreen.TopPage).ResponsAttempts >= 2, 40);
			Assert.IsType<MomoPay>(HostScreen.TopPage);
			Assert.Null(HostScreen.PendingPrompt);
			Assert.Empty(Sales(u.UserId));
		}
	}
}
