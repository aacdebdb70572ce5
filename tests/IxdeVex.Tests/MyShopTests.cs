using System;
using System.IO;
using System.Linq;
using IxdeVex.Views.BottomNav;
using IxdeVex.Views.ManageMyScores;
using IxdeVex.Views.MyShop;
using IxdeVex.Views.MyShop.Settlements;
using Xamarin.Forms.Host;
using Xamarin.Forms.Internals;
using Xunit;
using SUser = ElnoVikServer.User;
using SScore = ElnoVikServer.Score;

namespace IxdeVex.Tests
{
	// Issue 8: My Shop for composers (shop request, tasks, uploads, managing scores and audio, transcriptions,
	// settlements). Tests that change a composer's state use their own composer, made in Phone.Store.
	public class MyShopTests
	{
		static readonly string Files = Path.Combine(Path.GetTempPath(), "elnovik-myshop-" + Guid.NewGuid().ToString("N"));

		static SUser NewComposer(bool shop = true)
		{
			var u = Phone.NewUser("composer", 3);
			if (shop)
				lock (Phone.Store.Sync)
					Phone.Store.ShopRequests.Add(new ElnoVikServer.ShopRequest
					{
						Id = Guid.NewGuid(), ClientId = u.UserId, Phone = u.Phone, WhatsAppNumber = u.Phone, RequestDate = DateTime.Now.AddDays(-30),
						ExpectedApprovalDate = DateTime.Now.AddDays(-23), IsApproved = true, ApprovalDate = DateTime.Now.AddDays(-25), Photo = "user.png"
					});
			return u;
		}

		static SScore AddScore(SUser u, string title, int daysAgo, string voice = null, bool suspended = false, bool pendingEdit = false)
		{
			var s = new SScore
			{
				ScoreId = Guid.NewGuid(), Title = title, GenreId = 1, PriceId = 2, ThemeId = 1, DifficultyLevel = 2, ComposerId = 3, About = "About " + title,
				UploadDate = DateTime.Now.AddDays(-daysAgo), UploadedById = u.UserId, Staff = "yesu-ye-ohene-staff.pdf", FirstPage = "yesu-ye-ohene-page1.pdf",
				PdfThumbnail = "thumb.png", HumanRecording = voice, IsApproved = true, IsSuspended = suspended, PendingEdit = pendingEdit
			};
			lock (Phone.Store.Sync)
				Phone.Store.Scores.Add(s);
			return s;
		}

		static void AddSale(SScore s, decimal credit, int daysAgo)
		{
			lock (Phone.Store.Sync)
				Phone.Store.Sales.Add(new ElnoVikServer.Sale
				{
					Id = Guid.NewGuid(), ClientId = Guid.Parse("22222222-2222-4222-8222-222222222222"), ScoreId = s.ScoreId, Price = 5, AmountDue = 5,
					StaffIncluded = true, PaidBy = "MOMO", CreatedDate = DateTime.Now.AddDays(-daysAgo), Credit = credit
				});
		}

		static void AddSettlement(SUser u, decimal amount, bool paid)
		{
			lock (Phone.Store.Sync)
				Phone.Store.Settlements.Add(new ElnoVikServer.Settlement
				{
					Id = Guid.NewGuid(), ClientId = u.UserId, TypeId = 1, Amount = amount, Reference = "ST" + amount, CreatedDate = DateTime.Now.AddDays(-3), IsPaid = paid
				});
		}

		static string NewFile(string name, string text)
		{
			Directory.CreateDirectory(Files);
			var path = Path.Combine(Files, name);
			File.WriteAllText(path, text);
			return path;
		}

		// Picks a file through the picker behind the button.
		static void PickFile(HostScreen screen, string button, string path)
		{
			screen.Execute("tap " + button);
			Assert.Equal(PromptKind.FilePath, HostScreen.PendingPrompt.Kind);
			screen.Execute(path);
		}

		// Store tab → "MyScore Shop".
		static void OpenShop(HostScreen screen)
		{
			Phone.Until(() => HostScreen.TopPage is PhotosPage);
			screen.Execute("tab 2");
			screen.Execute("row list 1");
		}

		static HostScreen LogInToTasks(SUser u)
		{
			var screen = Phone.LogIn(u.Username, u.Pin);
			OpenShop(screen);
			Phone.Until(() => HostScreen.TopPage is ChooseTask);
			return screen;
		}

		// ChooseTask → Manage my scores → the Gospel folder.
		static void OpenGospelFolder(HostScreen screen)
		{
			screen.Execute("row tasklistView 3");
			Phone.Until(() => HostScreen.TopPage is Home && screen.Text.Contains("Gospel |"));
			screen.Execute("row list 3");
			Phone.Until(() => HostScreen.TopPage is DirectoryScores);
		}

		// The number of a row's icon in DirectoryScores (0 audio, 1 edit, 2 delete).
		static string Icon(HostScreen screen, string title, int k)
		{
			var lines = screen.Text.Split('\n').ToList();
			int i = lines.FindIndex(l => l.Contains(") " + title + " |"));
			return lines[i + 1 + k].Trim().Split(']')[0].TrimStart('[');
		}

		static SScore Stored(Guid scoreId)
		{
			lock (Phone.Store.Sync)
				return Phone.Store.FindScore(scoreId);
		}

		[Fact]
		public void ShopRequestIsSentFromVerifyMeAndThenShowsAsPending()
		{
			var u = NewComposer(shop: false);
			var screen = Phone.LogIn(u.Username, u.Pin);
			OpenShop(screen);
			Phone.Until(() => HostScreen.TopPage is InitiateShopRequest);
			screen.Execute("tap Verify Me");
			Phone.Until(() => HostScreen.TopPage is VerifyMe);
			screen.Execute("type ActivePhoneTxt 0201112233");
			screen.Execute("type ActiveWhatsappTxt 0201112244");
			PickFile(screen, "Select picture from gallery", NewFile("id.png", "my id card"));
			screen.Execute("tap SendDetailsBtn");
			Phone.Alert(screen, "Info", "maximum of seven days");

			Phone.Until(() => HostScreen.TopPage is PhotosPage);
			ElnoVikServer.ShopRequest r;
			lock (Phone.Store.Sync)
				r = Phone.Store.ShopRequests.Single(x => x.ClientId == u.UserId);
			Assert.Equal(("0201112233", "0201112244", "", false), (r.Phone, r.WhatsAppNumber, r.Email, r.IsApproved));
			Assert.Equal("my id card", File.ReadAllText(Phone.Store.FilePath(r.Photo)));
			Assert.False(App.ClientShopRequest.Error);
			Assert.False(App.ClientShopRequest.IsApproved);

			OpenShop(screen);
			Phone.Until(() => HostScreen.TopPage is PendingAuth);
			Assert.Contains("web " + Phone.Root + "Mycounter/Index?clientId=" + u.UserId, screen.Text);
		}

		[Fact]
		public void ChooseTaskOpensEachTaskAndPaymentsAfterThePin()
		{
			var screen = Phone.LogIn("yaw.boateng", "345678");
			OpenShop(screen);
			Phone.Until(() => HostScreen.TopPage is ChooseTask);
			screen.Execute("row tasklistView 1");
			Assert.IsType<TranscribeHome>(HostScreen.TopPage);
			screen.Execute("back");
			screen.Execute("row tasklistView 2");
			Assert.IsType<UploadScore>(HostScreen.TopPage);
			screen.Execute("back");
			screen.Execute("row tasklistView 3");
			Assert.IsType<Home>(HostScreen.TopPage);
			screen.Execute("back");
			screen.Execute("row tasklistView 4");
			Assert.Equal("Restricted Area", HostScreen.PendingPrompt.Title);
			screen.Execute("345678");
			Phone.Until(() => HostScreen.TopPage is SettlementDashboard && screen.Text.Contains("\"GHS "));
			Assert.Contains("Score Purchase Balance", screen.Text);
		}

		[Fact]
		public void UploadScoreStoresTheFilesAndAwaitsApproval()
		{
			var u = NewComposer();
			var screen = LogInToTasks(u);
			screen.Execute("row tasklistView 2");
			Phone.Until(() => HostScreen.TopPage is UploadScore && screen.Text.Contains("Gospel"));
			screen.Execute("type scoreTitle Psalm of Praise");
			PickFile(screen, "btnSelectPic", NewFile("psalm.musx", "musx data"));
			PickFile(screen, "selectHumanvoiceBtn", NewFile("psalm.mp3", "mp3 data"));
			screen.Execute("pick stylePicker 3");
			screen.Execute("pick difficultyPicker 2");
			screen.Execute("pick themePicker 1");
			screen.Execute("pick pricePicker 2");
			screen.Execute("type aboutTxt Written for the choir");
			screen.Execute("tap SubscribeBtn");
			Phone.Until(() => HostScreen.TopPage is ScoreUploaded);

			SScore s;
			lock (Phone.Store.Sync)
				s = Phone.Store.Scores.Single(x => x.UploadedById == u.UserId);
			Assert.Equal(("Psalm of Praise", 1, 2, 1, 2, "Written for the choir", false), (s.Title, s.GenreId, s.DifficultyLevel, s.ThemeId, s.PriceId, s.About, s.IsApproved));
			Assert.Equal("musx data", File.ReadAllText(Phone.Store.FilePath(s.Staff)));
			Assert.Equal("mp3 data", File.ReadAllText(Phone.Store.FilePath(s.HumanRecording)));
			screen.Execute("tap OK");
			Phone.Until(() => HostScreen.TopPage is PhotosPage);
		}

		[Fact]
		public void ManageMyScoresShowsFoldersAndSendsEditAndDeleteRequests()
		{
			var u = NewComposer();
			var psalm = AddScore(u, "Psalm Twenty Three", 2);
			var hymn = AddScore(u, "Evening Hymn", 4);
			var screen = LogInToTasks(u);
			OpenGospelFolder(screen);
			Assert.Contains(") Psalm Twenty Three | GHS5.00 | " + psalm.UploadDate.ToShortDateString() + " | published", screen.Text);
			screen.Execute("type searchTxt psalm");
			Assert.DoesNotContain("Evening Hymn", screen.Text);
			screen.Execute("type searchTxt ");

			screen.Execute("tap " + Icon(screen, "Psalm Twenty Three", 1));
			Phone.Until(() => HostScreen.TopPage is EditScore && screen.Text.Contains("About Psalm"));
			screen.Execute("type scoreTitle Psalm 23");
			screen.Execute("tap updateBtn");
			Phone.Alert(screen, "Success!", "Psalm Twenty Three");
			Phone.Until(() => HostScreen.TopPage is Home && screen.Text.Contains("Gospel |"));
			lock (Phone.Store.Sync)
				Assert.Single(Phone.Store.ScoreEdits, e => e.ScoreId == psalm.ScoreId && e.Title == "Psalm 23" && e.StyleId == 1 && e.PriceId == 2);
			Assert.True(Stored(psalm.ScoreId).PendingEdit);

			screen.Execute("row list 3");
			Phone.Until(() => HostScreen.TopPage is DirectoryScores);
			Assert.Contains("| pending edit approval", screen.Text);
			screen.Execute("tap " + Icon(screen, "Evening Hymn", 2));
			Phone.Alert(screen, "Delete score from store? Evening Hymn", answer: "Yes, delete");
			Phone.Alert(screen, "Success!", "Evening Hymn");
			Phone.Until(() => HostScreen.TopPage is Home);
			Assert.True(Stored(hymn.ScoreId).PendingDelete);
		}

		[Fact]
		public void AudioHomePlaysReplacesAndRemovesTheRecording()
		{
			var u = NewComposer();
			var s = AddScore(u, "Sing Along", 2, voice: "yesu-ye-ohene-voice.mp3");
			var screen = LogInToTasks(u);
			OpenGospelFolder(screen);
			screen.Execute("tap " + Icon(screen, "Sing Along", 0));
			Phone.Until(() => HostScreen.TopPage is AudioHome && screen.Text.Contains("Replace audio file"));
			screen.Execute("tap playBtn");
			Assert.Contains("Images/yesu-ye-ohene-voice.mp3 (Playing)", screen.Text);
			((Xamarin.Forms.MediaElement)HostScreen.TopPage.FindByName("player")).SendMediaFailed();
			screen.Execute("tap playBtn");
			Assert.Contains("(Playing)", screen.Text);
			screen.Execute("tap newUploadBtn");
			Phone.Until(() => HostScreen.TopPage is NewAudio);
			screen.Execute("back");
			Assert.Contains("(Stopped)", screen.Text);
			screen.Execute("tap playBtn");
			Assert.Contains("(Playing)", screen.Text);

			screen.Execute("tap newUploadBtn");
			Phone.Until(() => HostScreen.TopPage is NewAudio && screen.Text.Contains("Sing Along"));
			PickFile(screen, "selectHumanvoiceBtn", NewFile("new-voice.mp3", "new voice"));
			screen.Execute("tap UploadBtn");
			Phone.Alert(screen, "Info", "file upload successful");
			Phone.Until(() => HostScreen.TopPage is AudioHome && screen.Text.Contains("Replace audio file"));
			Assert.Equal("new voice", File.ReadAllText(Phone.Store.FilePath(Stored(s.ScoreId).HumanRecording)));

			screen.Execute("tap deleteBtn");
			Phone.Alert(screen, "Remove audio from score? ", answer: "Yes, remove");
			Phone.Alert(screen, "Success!", "Audio file removed");
			Phone.Until(() => screen.Text.Contains("Upload new audio file"));
			Assert.Null(Stored(s.ScoreId).HumanRecording);
		}

		[Fact]
		public void TranscriptionIsRequestedListedAndItsResultDownloaded()
		{
			var u = NewComposer();
			lock (Phone.Store.Sync)
				Phone.Store.Transcriptions.Add(new ElnoVikServer.Transcription
				{
					Id = Guid.NewGuid(), ClientId = u.UserId, TransciptionTypeId = 1, Title = "Old solfa song", InitialFile = "amazing-grace-solfa.pdf",
					ResultFile = "amazing-grace-staff.pdf", CreatedDate = DateTime.Now.AddDays(-9), ResponseDate = DateTime.Now.AddDays(-8)
				});
			var screen = LogInToTasks(u);
			screen.Execute("row tasklistView 1");
			screen.Execute("row tasklistView 1");
			Phone.Until(() => HostScreen.TopPage is InitiateTranscription && screen.Text.Contains("Staff to solfa"));
			screen.Execute("type scoreTitle My hymn");
			PickFile(screen, "btnSelectPic", NewFile("hymn.pdf", "solfa sheet"));
			screen.Execute("pick transPicker 2");
			screen.Execute("tap UploadBtn");
			Phone.Alert(screen, "Success!");

			Phone.Until(() => HostScreen.TopPage is TranscriptionRequests && screen.Text.Contains("My hymn"));
			Assert.Contains(") My hymn | Staff to solfa | pending", screen.Text);
			Assert.Contains(") Old solfa song | Solfa to staff | completed", screen.Text);
			lock (Phone.Store.Sync)
				Assert.Equal("solfa sheet", File.ReadAllText(Phone.Store.FilePath(Phone.Store.Transcriptions.Single(t => t.ClientId == u.UserId && t.Title == "My hymn").InitialFile)));
			screen.Execute("type searchTxt old");
			Assert.DoesNotContain("My hymn", screen.Text);
			screen.Execute("tap editBtn");
			Assert.Contains("Browser opens " + Phone.Root + "Images/amazing-grace-staff.pdf", DeviceHost.Log);
		}

		// A send that fails and is tapped again, with no new pick, sends the whole file.
		[Fact]
		public void UploadsRetriedAfterALostConnectionSendTheWholeFile()
		{
			var u = NewComposer();
			var s = AddScore(u, "Retry Song", 2);
			var screen = LogInToTasks(u);
			screen.Execute("row tasklistView 2");
			Phone.Until(() => HostScreen.TopPage is UploadScore && screen.Text.Contains("Gospel"));
			screen.Execute("type scoreTitle Retried");
			PickFile(screen, "btnSelectPic", NewFile("retried.musx", "musx again"));
			PickFile(screen, "selectHumanvoiceBtn", NewFile("retried.mp3", "mp3 again"));
			foreach (var picker in new[] { "stylePicker", "difficultyPicker", "themePicker", "pricePicker" })
				screen.Execute("pick " + picker + " 1");
			screen.Execute("type aboutTxt Twice");
			Phone.Drop("/UploadScore");
			screen.Execute("tap SubscribeBtn");
			Phone.Alert(screen, "Error");
			Phone.Store.Drops = null;
			screen.Execute("tap SubscribeBtn");
			Phone.Until(() => HostScreen.TopPage is ScoreUploaded);
			SScore up;
			lock (Phone.Store.Sync)
				up = Phone.Store.Scores.Single(x => x.UploadedById == u.UserId && x.Title == "Retried");
			Assert.Equal(("musx again", "mp3 again"), (File.ReadAllText(Phone.Store.FilePath(up.Staff)), File.ReadAllText(Phone.Store.FilePath(up.HumanRecording))));
			screen.Execute("tap OK");

			OpenShop(screen);
			Phone.Until(() => HostScreen.TopPage is ChooseTask);
			screen.Execute("row tasklistView 1");
			screen.Execute("row tasklistView 1");
			Phone.Until(() => HostScreen.TopPage is InitiateTranscription && screen.Text.Contains("Staff to solfa"));
			screen.Execute("type scoreTitle Chant");
			PickFile(screen, "btnSelectPic", NewFile("chant.pdf", "chant sheet"));
			screen.Execute("pick transPicker 1");
			Phone.Drop("/InitiateTranscription");
			screen.Execute("tap UploadBtn");
			Phone.Alert(screen, "Error");
			Phone.Store.Drops = null;
			screen.Execute("tap UploadBtn");
			Phone.Alert(screen, "Success!");
			lock (Phone.Store.Sync)
				Assert.Equal("chant sheet", File.ReadAllText(Phone.Store.FilePath(Phone.Store.Transcriptions.Single(t => t.ClientId == u.UserId).InitialFile)));
			Phone.Until(() => HostScreen.TopPage is TranscriptionRequests);
			screen.Execute("back");
			screen.Execute("back");
			screen.Execute("back");

			OpenGospelFolder(screen);
			screen.Execute("tap " + Icon(screen, "Retry Song", 0));
			Phone.Until(() => HostScreen.TopPage is AudioHome && screen.Text.Contains("Upload new audio file"));
			screen.Execute("tap newUploadBtn");
			Phone.Until(() => HostScreen.TopPage is NewAudio && screen.Text.Contains("Retry Song"));
			PickFile(screen, "selectHumanvoiceBtn", NewFile("again.mp3", "voice again"));
			Phone.Drop("/ReplaceScoreAudio");
			screen.Execute("tap UploadBtn");
			Phone.Alert(screen, "Error");
			Phone.Store.Drops = null;
			screen.Execute("tap UploadBtn");
			Phone.Alert(screen, "Info", "file upload successful");
			Assert.Equal("voice again", File.ReadAllText(Phone.Store.FilePath(Stored(s.ScoreId).HumanRecording)));
		}

		[Fact]
		public void CashOutOfPurchasesThenSettlementAndPurchaseHistories()
		{
			var u = NewComposer();
			var s = AddScore(u, "Sold Song", 20);
			AddSale(s, 3.50m, 2);
			AddSale(s, 4.00m, 1);
			AddSettlement(u, 1.00m, paid: true);
			var screen = LogInToTasks(u);
			screen.Execute("row tasklistView 4");
			screen.Execute(u.Pin);
			Phone.Until(() => HostScreen.TopPage is SettlementDashboard && screen.Text.Contains("\"GHS 6.50\""));
			screen.Execute("tap scorePurchaseCashoutBtn");
			Phone.Until(() => HostScreen.TopPage is InitiateCashout);
			Assert.Contains("Score Purchases - Balance: 6.50", screen.Text);
			screen.Execute("type amountTxt 5");
			screen.Execute("tap SendDetailsBtn");
			Phone.Alert(screen, "Success!");
			Phone.Until(() => HostScreen.TopPage is PhotosPage);
			lock (Phone.Store.Sync)
				Assert.Single(Phone.Store.Settlements, x => x.ClientId == u.UserId && x.Amount == 5m && x.TypeId == 1 && x.IsPending);

			OpenShop(screen);
			Phone.Until(() => HostScreen.TopPage is ChooseTask);
			screen.Execute("row tasklistView 4");
			screen.Execute(u.Pin);
			Phone.Until(() => HostScreen.TopPage is SettlementDashboard && screen.Text.Contains("\"GHS 1.50\""));
			screen.Execute("tap paymentHistoryBtn");
			Phone.Until(() => HostScreen.TopPage is SettlementsHistory && screen.Text.Contains("GHS5.00 | Pending"));
			Assert.Contains("GHS1.00 | Paid", screen.Text);
			screen.Execute("type searchTxt 5");
			Assert.DoesNotContain("GHS1.00", screen.Text);
			screen.Execute("back");
			screen.Execute("tap purchaseHistoryBtn");
			Phone.Until(() => HostScreen.TopPage is PurchaseHistory && screen.Text.Contains("Total Credit: GHS7.50"));
			Assert.Contains(") Sold Song | Ama Owusu | Credit: GHS4.00", screen.Text);
			Assert.Contains(") Sold Song | Ama Owusu | Credit: GHS3.50", screen.Text);
			screen.Execute("type searchTxt nothing like it");
			Assert.DoesNotContain("Sold Song |", screen.Text);
		}

		[Fact]
		public void ShopRequestAndPaymentsPinRefusals()
		{
			var u = NewComposer(shop: false);
			var screen = Phone.LogIn(u.Username, u.Pin);
			OpenShop(screen);
			screen.Execute("tap Verify Me");
			Phone.Until(() => HostScreen.TopPage is VerifyMe);
			screen.Execute("tap SendDetailsBtn");
			Phone.Alert(screen, "Error", "Missing active phone number");
			screen.Execute("type ActivePhoneTxt 0201112233");
			screen.Execute("tap SendDetailsBtn");
			Phone.Alert(screen, "Error", "Missing active whatsapp number");
			screen.Execute("type ActiveWhatsappTxt 0201112244");
			screen.Execute("tap SendDetailsBtn");
			Phone.Alert(screen, "Error", "No image found");
			lock (Phone.Store.Sync)
				Assert.DoesNotContain(Phone.Store.ShopRequests, r => r.ClientId == u.UserId);

			screen = Phone.LogIn("yaw.boateng", "345678");
			OpenShop(screen);
			Phone.Until(() => HostScreen.TopPage is ChooseTask);
			screen.Execute("row tasklistView 4");
			screen.Execute("");
			Assert.IsType<ChooseTask>(HostScreen.TopPage);
			screen.Execute("row tasklistView 4");
			screen.Execute("111111");
			Phone.Alert(screen, "Authentication Failed", "Invalid PIN");
			Assert.IsType<ChooseTask>(HostScreen.TopPage);
		}

		[Fact]
		public void UploadEditDeleteAndAudioRefusals()
		{
			var u = NewComposer();
			AddScore(u, "Edited Song", 2, pendingEdit: true);
			AddScore(u, "Suspended Song", 3, suspended: true);
			var screen = LogInToTasks(u);
			screen.Execute("row tasklistView 2");
			Phone.Until(() => HostScreen.TopPage is UploadScore && screen.Text.Contains("Gospel"));
			screen.Execute("tap SubscribeBtn");
			Phone.Alert(screen, "Error", "Missing score title");
			screen.Execute("type scoreTitle Song");
			screen.Execute("tap SubscribeBtn");
			Phone.Alert(screen, "Error", "No score file found");
			PickFile(screen, "btnSelectPic", NewFile("song.pdf", "pdf"));
			Phone.Alert(screen, "Error, Invalid file format", "Finale .musx");
			PickFile(screen, "btnSelectPic", NewFile("song.xml", "xml"));
			PickFile(screen, "selectHumanvoiceBtn", NewFile("song.wav", "wav"));
			Phone.Alert(screen, "Error, Invalid file format", "MP3");
			foreach (var (picker, message) in new[] { ("stylePicker", "choose style"), ("difficultyPicker", "choose difficulty level"), ("themePicker", "choose theme"), ("pricePicker", "choose price") })
			{
				screen.Execute("tap SubscribeBtn");
				Phone.Alert(screen, "Error", message);
				screen.Execute("pick " + picker + " 1");
			}
			screen.Execute("tap SubscribeBtn");
			Phone.Alert(screen, "Error", "provide brief information");
			screen.Execute("back");

			OpenGospelFolder(screen);
			screen.Execute("tap " + Icon(screen, "Edited Song", 1));
			Phone.Alert(screen, "Info", "already an edit request");
			screen.Execute("tap " + Icon(screen, "Suspended Song", 0));
			Phone.Alert(screen, "Score Suspended");
			screen.Execute("tap " + Icon(screen, "Suspended Song", 2));
			Phone.Alert(screen, "Score Suspended");
			lock (Phone.Store.Sync)
				Assert.DoesNotContain(Phone.Store.Scores, x => x.UploadedById == u.UserId && (x.PendingDelete || x.Title == "Song"));

			screen.Execute("tap " + Icon(screen, "Edited Song", 0));
			Phone.Until(() => HostScreen.TopPage is AudioHome && screen.Text.Contains("Upload new audio file"));
			screen.Execute("tap newUploadBtn");
			Phone.Until(() => HostScreen.TopPage is NewAudio && screen.Text.Contains("Edited Song"));
			screen.Execute("tap UploadBtn");
			Phone.Alert(screen, "Error", "No file found");
			PickFile(screen, "selectHumanvoiceBtn", NewFile("voice.wav", "wav"));
			Phone.Alert(screen, "Error, Invalid file format", "MP3");
			screen.Execute("tap UploadBtn");
			Phone.Alert(screen, "Error", "No file found");
		}

		[Fact]
		public void TranscriptionAndCashOutRefusals()
		{
			var u = NewComposer();
			AddSale(AddScore(u, "Paid Song", 20), 8.00m, 1);
			var screen = LogInToTasks(u);
			screen.Execute("row tasklistView 1");
			screen.Execute("row tasklistView 1");
			Phone.Until(() => HostScreen.TopPage is InitiateTranscription && screen.Text.Contains("Staff to solfa"));
			screen.Execute("tap UploadBtn");
			Phone.Alert(screen, "Error", "Missing title");
			screen.Execute("type scoreTitle Chant");
			screen.Execute("tap UploadBtn");
			Phone.Alert(screen, "Error", "No file found");
			PickFile(screen, "btnSelectPic", NewFile("chant.mp3", "chant"));
			screen.Execute("tap UploadBtn");
			Phone.Alert(screen, "Error", "choose transcription type");
			lock (Phone.Store.Sync)
				Assert.DoesNotContain(Phone.Store.Transcriptions, t => t.ClientId == u.UserId);
			screen.Execute("back");
			screen.Execute("back");

			screen.Execute("row tasklistView 4");
			screen.Execute(u.Pin);
			Phone.Until(() => HostScreen.TopPage is SettlementDashboard && screen.Text.Contains("\"GHS 8.00\""));
			screen.Execute("tap scorePurchaseCashoutBtn");
			Phone.Until(() => HostScreen.TopPage is InitiateCashout);
			screen.Execute("tap SendDetailsBtn");
			Phone.Alert(screen, "Error", "Missing amount");
			screen.Execute("type amountTxt 0");
			screen.Execute("tap SendDetailsBtn");
			Phone.Alert(screen, "Amount exceeded", "greater than 0");
			screen.Execute("type amountTxt 8.01");
			screen.Execute("tap SendDetailsBtn");
			Phone.Alert(screen, "Amount exceeded", "beyond your current balance");
			lock (Phone.Store.Sync)
				Assert.DoesNotContain(Phone.Store.Settlements, x => x.ClientId == u.UserId);

			AddSettlement(u, 2.00m, paid: false);
			screen.Execute("back");
			screen.Execute("back");
			screen.Execute("row tasklistView 4");
			screen.Execute(u.Pin);
			Phone.Until(() => HostScreen.TopPage is SettlementDashboard && screen.Text.Contains("\"GHS 6.00\""));
			screen.Execute("tap scorePurchaseCashoutBtn");
			Phone.Alert(screen, "Pending Cashout");
			Assert.IsType<SettlementDashboard>(HostScreen.TopPage);
		}
	}
}
