using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using IxdeVex.Views.BottomNav;
using IxdeVex.Views.RestoreScoreBook;
using IxdeVex.Views.ScoreBook;
using IxdeVex.Views.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Host;
using Xamarin.Forms.Internals;
using Xunit;
using SSale = ElnoVikServer.Sale;
using SUser = ElnoVikServer.User;

namespace IxdeVex.Tests
{
	// Issue 6: the ScoreBook (offline library of encrypted purchases), its viewer and player, re-downloading a broken
	// file, pending gifts and restoring purchases. Each test uses its own user and empties the device's ScoreBook first.
	public class ScoreBookTests
	{
		static readonly Guid AmazingGrace = Guid.Parse("a1000000-0000-4000-8000-000000000001");
		static readonly Guid Yesu = Guid.Parse("a1000000-0000-4000-8000-000000000002");
		static readonly Guid Ama = Guid.Parse("22222222-2222-4222-8222-222222222222");

		static SSale Buy(SUser u, Guid score, bool voice, bool gift = false)
		{
			var s = new SSale
			{
				Id = Guid.NewGuid(), ClientId = u.UserId, ScoreId = score, Price = 5, AmountDue = 5, StaffIncluded = true, HumanRecordingIncluded = voice,
				PaidBy = "MOMO", DebitNumber = u.Phone, CreatedDate = DateTime.Now.AddDays(-1), TransReference = "i6-" + Guid.NewGuid().ToString("N"),
				IsGift = gift, GiftBy = gift ? Ama : (Guid?)null, Redeemed = !gift
			};
			lock (Phone.Store.Sync)
				Phone.Store.Sales.Add(s);
			return s;
		}

		// The device's ScoreBook: emptied at the start of each test (a fresh install), read afterwards.
		static ScoreBookItem[] Rows(bool clear = false)
		{
			var db = DependencyService.Get<ISQLiteDb>().GetConnection();
			db.CreateTableAsync<ScoreBookItem>().Wait();
			if (clear)
				db.DeleteAllAsync<ScoreBookItem>().Wait();
			return db.Table<ScoreBookItem>().ToListAsync().Result.ToArray();
		}

		static string Folder => Path.Combine(Utils.GetBasePath(), "ElnoVik");

		static byte[] Decrypted(ScoreBookItem row)
		{
			string output = Path.Combine(Path.GetTempPath(), "i6-" + Guid.NewGuid().ToString("N"));
			Assert.True(EncryptorDemo.DecryptFile(Path.Combine(Folder, row.EncryptedFileName), output));
			var bytes = File.ReadAllBytes(output);
			File.Delete(output);
			return bytes;
		}

		static byte[] ServerFile(string name) => File.ReadAllBytes(Phone.Store.FilePath(name));

		// Profile → Settings → Restore Purchases (the row's blue "Start Now" label).
		static void OpenRestore(HostScreen screen)
		{
			screen.Execute("tab 5");
			screen.Execute("tap settings.png");
			Assert.IsType<SettingsHome>(HostScreen.TopPage);
			var lines = screen.Text.Split('\n');
			int i = Array.FindIndex(lines, l => l.Contains("Restore Purchases"));
			screen.Execute("tap " + Regex.Match(lines[i + 1], @"\[(\d+)\]").Groups[1].Value);
			Phone.Until(() => HostScreen.TopPage is RestoreScoreBookHome && screen.Text.Contains("Continue"));
		}

		// Restores every past purchase and goes back to the home tabs.
		static void RestoreAll(HostScreen screen)
		{
			OpenRestore(screen);
			screen.Execute("toggle selectAllCheck");
			screen.Execute("tap Continue");
			Phone.Until(() => HostScreen.TopPage is RestoringScores && screen.Text.Contains("Success! All downloads completed"), 60);
			screen.Execute("tap BackBtn");
			Assert.IsType<BottomNavigationPage>(((NavigationPage)HostScreen.RootPage).CurrentPage);
		}

		static void OpenGospelFolder(HostScreen screen)
		{
			screen.Execute("tab 2");
			screen.Execute("row list 4");
			Phone.Until(() => HostScreen.TopPage is ScoreBookHome && screen.Text.Contains("3) Gospel |"));
		}

		[Fact]
		public void RestorePurchasesDownloadsTheChosenFilesEncryptedIntoTheScoreBook()
		{
			var u = Phone.NewUser("reader");
			Buy(u, Yesu, voice: true);
			Rows(clear: true);
			var screen = Phone.LogIn(u.Username, u.Pin);
			OpenRestore(screen);
			Assert.Contains("Yesu Ye Ohene | PDF", screen.Text);
			Assert.Contains("Yesu Ye Ohene (Human voice) | MP3", screen.Text);

			screen.Execute("type searchTxt mp3");
			Assert.DoesNotContain("| PDF", screen.Text);
			screen.Execute("row scoreGrid 1");
			screen.Execute("type searchTxt ");
			screen.Execute("tap Continue");
			Phone.Until(() => HostScreen.TopPage is RestoringScores && screen.Text.Contains("Success! All downloads completed"), 60);

			var row = Assert.Single(Rows());
			Assert.Equal("Yesu Ye Ohene (Human voice)", row.Title);
			Assert.Equal("yesu-ye-ohene-voice.mp3", row.ResourceServerReference);
			Assert.Equal(1, row.GenreId);
			Assert.StartsWith("ENC_", row.EncryptedFileName);
			Assert.NotEqual(ServerFile(row.ResourceServerReference), File.ReadAllBytes(Path.Combine(Folder, row.EncryptedFileName)));
			Assert.Equal(ServerFile(row.ResourceServerReference), Decrypted(row));
			Assert.False(File.Exists(Path.Combine(Folder, row.ResourceServerReference)));
			screen.Execute("tap BackBtn");
			Assert.IsType<BottomNavigationPage>(((NavigationPage)HostScreen.RootPage).CurrentPage);
		}

		[Fact]
		public void ScoreBookShowsGenreFoldersAndOpensThePdfAndTheRecording()
		{
			var u = Phone.NewUser("reader");
			Buy(u, Yesu, voice: true);
			Rows(clear: true);
			var screen = Phone.LogIn(u.Username, u.Pin);
			RestoreAll(screen);
			OpenGospelFolder(screen);
			Assert.Contains("Gospel | 2 files", screen.Text);
			Assert.Contains("Hymns | no file found", screen.Text);

			screen.Execute("row list 3");
			Assert.IsType<ScoreBooList>(HostScreen.TopPage);
			screen.Execute("type searchTxt mp3");
			Assert.DoesNotContain("| PDF", screen.Text);
			screen.Execute("row list 1");
			var player = Assert.IsType<PlaySound>(HostScreen.TopPage);
			var media = (MediaElement)player.FindByName("player");
			Assert.Equal(MediaElementState.Playing, media.CurrentState);
			Assert.Equal(ServerFile("yesu-ye-ohene-voice.mp3"), File.ReadAllBytes(player.TempFileUrl));
			screen.Execute("back");
			Assert.Equal(MediaElementState.Stopped, media.CurrentState);

			screen.Execute("type searchTxt pdf");
			screen.Execute("row list 1");
			var viewer = Assert.IsType<ViewPdf>(HostScreen.TopPage);
			Assert.Contains(Uri.EscapeDataString(viewer.TempFileUrl), screen.Text);
			Assert.Equal(ServerFile("yesu-ye-ohene-staff.pdf"), File.ReadAllBytes(viewer.TempFileUrl));
			screen.Execute("back");
			Assert.False(File.Exists(viewer.TempFileUrl));
		}

		[Fact]
		public void FileThatNoLongerDecryptsIsDownloadedAgainAndOpens()
		{
			var u = Phone.NewUser("reader");
			Buy(u, Yesu, voice: false);
			Rows(clear: true);
			var screen = Phone.LogIn(u.Username, u.Pin);
			RestoreAll(screen);
			var broken = Assert.Single(Rows());
			File.WriteAllText(Path.Combine(Folder, broken.EncryptedFileName), "damaged");

			OpenGospelFolder(screen);
			screen.Execute("row list 3");
			screen.Execute("row list 1");
			Assert.Contains("Sorry, there was a problem with this file download.", screen.Text);
			Phone.Drop("yesu-ye-ohene-staff");
			screen.Execute("Download file now");
			// a lost download is retried; the restore page moves its progress bar on the UI thread only
			bool offUi = false;
			int ui = Environment.CurrentManagedThreadId;
			((ProgressBar)HostScreen.TopPage.FindByName("progressBarCtrl")).PropertyChanged += (s, e) => offUi |= Environment.CurrentManagedThreadId != ui;
			Phone.Alert(screen, "Download Error");
			Phone.Store.Drops = null;
			screen.Execute("tap RetryBtn");
			Phone.Until(() => HostScreen.TopPage is RestoreFile && screen.Text.Contains("Success! All downloads completed"), 60);
			Assert.False(offUi);

			// the row now points at the new encrypted copy, and the finished restore page did not store it again
			var row = Assert.Single(Rows());
			Assert.NotEqual(broken.EncryptedFileName, row.EncryptedFileName);
			Assert.Equal(ServerFile("yesu-ye-ohene-staff.pdf"), Decrypted(row));
			Assert.False(File.Exists(Path.Combine(Folder, "yesu-ye-ohene-staff.pdf")));

			screen.Execute("tap BackBtn");
			var viewer = Assert.IsType<ViewPdf>(HostScreen.TopPage);
			Assert.Equal(ServerFile("yesu-ye-ohene-staff.pdf"), File.ReadAllBytes(viewer.TempFileUrl));
		}

		[Fact]
		public void PendingGiftsDownloadTheSelectedOnesRejectTheRestAndRedeem()
		{
			var u = Phone.NewUser("reader");
			var wanted = Buy(u, Yesu, voice: false, gift: true);
			var unwanted = Buy(u, AmazingGrace, voice: false, gift: true);
			Rows(clear: true);
			var screen = Phone.LogIn(u.Username, u.Pin);
			Phone.Until(() => HostScreen.PendingPrompt != null);
			Assert.Contains("There are pending score staff for you", screen.Text);
			screen.Execute("Go to pending List");
			Phone.Until(() => HostScreen.TopPage is PendingDownloads && screen.Text.Contains("Amazing Grace"));
			Assert.Contains("Yesu Ye Ohene | Ama Owusu", screen.Text);

			screen.Execute("tap downloadSelected");
			Assert.Contains("No score selected", screen.Text);
			screen.Execute("1");
			screen.Execute("type searchTxt yesu");
			Assert.DoesNotContain("Amazing Grace", screen.Text);
			screen.Execute("row list 1");
			screen.Execute("type searchTxt ");
			screen.Execute("tap downloadSelected");
			screen.Execute("Yes, Proceed");
			Phone.Until(() => HostScreen.TopPage is DownloadToScoreBook && screen.Text.Contains("Success! All downloads completed"), 60);

			Assert.True(wanted.Redeemed);
			Assert.True(unwanted.Rejected && !unwanted.Redeemed);
			var row = Assert.Single(Rows());
			Assert.Equal("Yesu Ye Ohene", row.Title);
			Assert.Equal(ServerFile("yesu-ye-ohene-staff.pdf"), Decrypted(row));
			screen.Execute("tap BackBtn");
			Assert.IsType<BottomNavigationPage>(((NavigationPage)HostScreen.RootPage).CurrentPage);
		}

		[Fact]
		public void RestoreRetriedWhileTheFirstFilesArriveAndAGiftFinishingOfflineAreStoredOnce()
		{
			var u = Phone.NewUser("reader");
			Buy(u, Yesu, voice: true);
			var gift = Buy(u, AmazingGrace, voice: false, gift: true);
			Rows(clear: true);
			var screen = Phone.LogIn(u.Username, u.Pin);
			Phone.Until(() => HostScreen.PendingPrompt != null);
			screen.Execute("Not now");

			// the recording is lost once, and the staff of the first round only comes in after the user has retried
			int voice = 0, staff = 0;
			var retried = new ManualResetEventSlim();
			OpenRestore(screen);
			screen.Execute("toggle selectAllCheck");
			Phone.Store.Drops = path =>
			{
				if (path.Contains("voice") && Interlocked.Increment(ref voice) > 1)
					retried.Set();
				else if (path.Contains("yesu-ye-ohene-staff") && Interlocked.Increment(ref staff) == 1 && retried.Wait(60000))
					Thread.Sleep(1000);
				return path.Contains("voice") && voice == 1;
			};
			screen.Execute("tap Continue");
			Phone.Alert(screen, "Download Error");
			screen.Execute("tap RetryBtn");
			Phone.Until(() => screen.Text.Contains("Success! All downloads completed"), 60);
			Assert.Equal(2, Rows().Length);

			// the connection drops just as the gift's file comes in
			screen = Phone.LogIn(u.Username, u.Pin);
			Phone.Until(() => HostScreen.PendingPrompt != null);
			screen.Execute("Go to pending List");
			Phone.Until(() => HostScreen.TopPage is PendingDownloads && screen.Text.Contains("Amazing Grace"));
			Phone.Store.Drops = path =>
			{
				if (path.Contains("amazing-grace"))
					DeviceHost.Online = false;
				return false;
			};
			screen.Execute("tap downloadAllBtn");
			Phone.Until(() => HostScreen.TopPage is DownloadToScoreBook && screen.Text.Contains("Success! All downloads completed"), 60);
			Assert.True(gift.Redeemed);
			Assert.Equal(3, Rows().Length);
		}

		[Fact]
		public void EmptyChoicesAreRefusedAndAFailedDownloadOffersRetry()
		{
			// a purchase whose file the server does not have yet
			var u = Phone.NewUser("reader");
			string file = "i6-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".pdf";
			var score = new ElnoVikServer.Score { ScoreId = Guid.NewGuid(), Title = "Late Anthem", GenreId = 1, PriceId = 2, ComposerId = 1, Staff = file, UploadDate = DateTime.Now, IsApproved = true };
			lock (Phone.Store.Sync)
				Phone.Store.Scores.Add(score);
			Buy(u, score.ScoreId, voice: false);
			Rows(clear: true);
			var screen = Phone.LogIn(u.Username, u.Pin);

			OpenGospelFolder(screen);
			screen.Execute("row list 1");
			Assert.Contains("No files found in selected directory", screen.Text);
			screen.Execute("1");
			Assert.IsType<ScoreBookHome>(HostScreen.TopPage);
			screen.Execute("back");

			OpenRestore(screen);
			screen.Execute("tap Continue");
			Assert.Contains("No score selected", screen.Text);
			screen.Execute("1");

			screen.Execute("toggle selectAllCheck");
			screen.Execute("tap Continue");
			Phone.Until(() => HostScreen.PendingPrompt?.Title == "Download Error", 30);
			screen.Execute("1");
			Assert.Contains("Download failed, please try again", screen.Text);
			Assert.Contains("Retry", screen.Text);
			Assert.Empty(Rows());

			File.WriteAllText(Path.Combine(Phone.Store.UploadsFolder, file), "%PDF-1.4 late anthem");
			screen.Execute("tap RetryBtn");
			Phone.Until(() => screen.Text.Contains("Success! All downloads completed"), 60);
			Assert.DoesNotContain("Retry", screen.Text);
			var row = Assert.Single(Rows());
			Assert.Equal("Late Anthem", row.Title);
			Assert.Equal(ServerFile(file), Decrypted(row));
			screen.Execute("tap BackBtn");
		}
	}
}
