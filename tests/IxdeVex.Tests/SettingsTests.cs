using System;
using System.Linq;
using ElnoVikServer;
using IxdeVex.Views.BottomNav;
using IxdeVex.Views.CardPayment;
using IxdeVex.Views.ErrorAndEmpty;
using IxdeVex.Views.RestoreScoreBook;
using IxdeVex.Views.Settings;
using IxdeVex.Views.Settings.ChangePin;
using Xamarin.Forms;
using Xamarin.Forms.Host;
using Xunit;

namespace IxdeVex.Tests
{
	// Issue 9: SettingsHome (Profile tab) and its pages, the subscription pages and the header's SUBSCRIBE button.
	// Every test that changes a PIN, phone, plan or setting works on its own user.
	public class SettingsTests
	{
		static string National(User u) => u.Phone.Substring(u.CountryId == 81 ? 3 : 1);

		// Logs in (past the renew prompt, if any) and opens Settings from the Profile tab.
		static HostScreen OpenSettings(User u)
		{
			var screen = Phone.LogIn(u.Username, u.Pin);
			screen.Settle();
			if (HostScreen.PendingPrompt != null)
				screen.Execute("Not Now");
			screen.Execute("tab 5");
			screen.Execute("tap settings.png");
			Assert.IsType<SettingsHome>(HostScreen.TopPage);
			return screen;
		}

		// Taps the blue command label of a SettingsHome item.
		static void Item(HostScreen screen, string title)
		{
			var t = screen.Targets.First(x => x.Item is Label l && (l.BindingContext as TabListItem)?.Title == title);
			screen.Execute("tap " + t.Number);
		}

		static string[] Items(HostScreen screen) => ((SettingsHome)HostScreen.TopPage).Tabs.Select(x => x.Title).ToArray();

		// Lets the app run for a while (the payment page polls the billing stand-in every 5 s).
		static void Pump(int seconds)
		{
			var end = DateTime.UtcNow.AddSeconds(seconds);
			Phone.Until(() => DateTime.UtcNow > end);
		}

		static SubscriptionPayment PaymentOf(User u)
		{
			return Locked(() => Phone.Store.SubscriptionPayments.LastOrDefault(x => x.ClientId == u.UserId));
		}

		static T Locked<T>(Func<T> read)
		{
			lock (Phone.Store.Sync)
				return read();
		}

		[Fact]
		public void MenuFollowsThePlanAndEachItemOpensItsPage()
		{
			var screen = OpenSettings(Phone.NewUser("set.", 1));
			Assert.DoesNotContain("Renew Subscription", Items(screen));
			Assert.DoesNotContain("Upgrade Subscription", Items(screen));

			screen = OpenSettings(Phone.NewUser("set.", 2, more: x => x.SubscriptionExpiry = DateTime.Now.AddDays(5)));
			Assert.Equal(new[] { "Notification Settings", "Personalize the App", "Daily Reminders", "Change your PIN", "Renew Subscription",
				"Upgrade Subscription", "Change Phone Number", "Restore Purchases", "Delete Account" }, Items(screen));
			var opens = new (string, Type)[] { ("Notification Settings", typeof(NotificationSettings)), ("Personalize the App", typeof(AppPersonalization)),
				("Daily Reminders", typeof(Reminder)), ("Change your PIN", typeof(SetNewPin)), ("Renew Subscription", typeof(RenewSubsciption)),
				("Upgrade Subscription", typeof(UpgradeAccount)), ("Restore Purchases", typeof(RestoreScoreBookHome)) };
			foreach (var (title, page) in opens)
			{
				Item(screen, title);
				Assert.IsType(page, HostScreen.TopPage);
				screen.Execute("back");
				Assert.IsType<SettingsHome>(HostScreen.TopPage);
			}

			screen.Execute("back");
			screen.Execute("tap privacy.png");
			Assert.IsType<PrivacyPage>(HostScreen.TopPage);
			Assert.Contains("Images/privacy-policy.pdf", screen.Text);
		}

		[Fact]
		public void NotificationSwitchesLoadAndSave()
		{
			var u = Phone.NewUser("set.", 2);
			u.Notify.ScoreViewed = false;
			var screen = OpenSettings(u);
			Item(screen, "Notification Settings");
			var page = Assert.IsType<NotificationSettings>(HostScreen.TopPage);
			Assert.Equal(new[] { true, true, true, true, false, true }, page.Tabs.Select(x => x.IsOn));

			var switches = screen.Targets.Where(x => x.Item is Switch).ToList();
			screen.Execute("toggle " + switches[0].Number);
			screen.Execute("toggle " + switches[4].Number);
			screen.Execute("tap Save All");
			Phone.Alert(screen, null, "Settings updated");
			Assert.False(u.Notify.NewFollower);
			Assert.True(u.Notify.ScoreViewed);

			Item(screen, "Notification Settings");
			Assert.Equal(new[] { false, true, true, true, true, true }, ((NotificationSettings)HostScreen.TopPage).Tabs.Select(x => x.IsOn));
		}

		[Fact]
		public void PersonalizationLoadsSavedChoicesAndSaves()
		{
			var u = Phone.NewUser("set.", 2);
			u.ThemeId = 3;
			var screen = OpenSettings(u);
			Item(screen, "Personalize the App");
			Assert.Contains("*3 Christmas", screen.Text);

			screen.Execute("pick genrePicker 1");
			screen.Execute("pick themePicker 2");
			screen.Execute("pick levelPicker 4");
			var picked = screen.Targets.Select(x => x.Item).OfType<Picker>().Select(p => ((NameValuePair)p.SelectedItem).Name).ToArray();
			Assert.Equal(new[] { "Professional", "Christmas", "Worship", "Ephraim Amu" }, picked);
			screen.Execute("tap Save All");
			Phone.Alert(screen, null, "Settings updated");
			Assert.Equal((5, 2, 4), (u.GenreId, u.ThemeId, u.MusicLevel));
			Assert.Equal(5, App.CurrentUser.GenreId);
			var db = DependencyService.Get<ISQLiteDb>().GetConnection();
			Assert.Equal(5, db.Table<SignUpModel>().FirstAsync().Result.GenreId);
		}

		[Fact]
		public void DailyReminderSavesTimeWithTheUtcOffset()
		{
			var u = Phone.NewUser("set.", 2);
			var screen = OpenSettings(u);
			Item(screen, "Daily Reminders");
			Assert.IsType<Reminder>(HostScreen.TopPage);
			screen.Execute("toggle reminderOn");
			screen.Execute("type timer 18:30");
			var zone = Environment.GetEnvironmentVariable("TZ");
			try
			{
				// a phone at UTC+5:30
				Environment.SetEnvironmentVariable("TZ", "Asia/Kolkata");
				TimeZoneInfo.ClearCachedData();
				screen.Execute("tap Save All");
			}
			finally
			{
				Environment.SetEnvironmentVariable("TZ", zone);
				TimeZoneInfo.ClearCachedData();
			}
			Phone.Alert(screen, null, "Settings updated");
			Assert.True(u.Notify.ReminderOn);
			Assert.Equal("18:30:00", u.Notify.ReminderTime);
			Assert.Equal(5.5, u.Notify.ReminderOffset);

			Item(screen, "Daily Reminders");
			Assert.Contains("\"18:30:00\"", screen.Text);
			Assert.Contains("switch [on]", screen.Text);
		}

		[Fact]
		public void ChangePinThenLogInWithTheNewPin()
		{
			var u = Phone.NewUser("set.", 1);
			var screen = OpenSettings(u);
			Item(screen, "Change your PIN");
			screen.Execute("type CurrentPinTxt " + u.Pin);
			screen.Execute("type NewPasswordEntry 482916");
			screen.Execute("type ConfirmNewPasswordEntry 482916");
			screen.Execute("tap ChangePasswordBtn");
			Phone.Alert(screen, null, "Your PIN has been changed");
			Assert.Equal("482916", u.Pin);

			Phone.LogIn(u.Username, "482916");
			Assert.IsType<PhotosPage>(HostScreen.TopPage);
		}

		[Fact]
		public void ChangePhoneNumberWithTheSmsCodeOrTheEmailedCode()
		{
			var u = Phone.NewUser("set.", 1, country: 227);
			var screen = OpenSettings(u);
			Item(screen, "Change Phone Number");
			screen.Execute(u.Pin);
			Assert.IsType<ChangeNumber>(HostScreen.TopPage);
			Assert.Contains("\"+1\"", screen.Text);

			var national = "555" + Random.Shared.Next(1000000, 9999999);
			screen.Execute("type oldPhone " + National(u));
			screen.Execute("type phoneTxt " + national);
			screen.Execute("tap continueBtn");
			OutMessage sms = null;
			Phone.Until(() => (sms = Locked(() => Phone.Store.SmsOutbox.LastOrDefault(m => m.To == "1" + national))) != null);
			var code = sms.Text.Split(": ")[1].Substring(0, 4);

			// a non-Ghana number is offered the code by e-mail after 20 s
			Phone.Until(() => screen.Text.Contains("Send OTP to my email instead"), 30);
			screen.Execute("tap Send OTP to my email instead");
			Phone.Alert(screen, null, u.Email);
			Assert.True(Locked(() => Phone.Store.MailOutbox.Any(m => m.To == u.Email && m.Text.Contains(code))));

			screen.Execute("type otpTxt " + (code == "1000" ? "1001" : "1000"));
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Invalid OTP code");
			Assert.NotEqual("1" + national, u.Phone);

			// the code holds only for the number it was sent to, and a change the server never got is not shown as done
			screen.Execute("type phoneTxt 555" + Random.Shared.Next(1000000, 9999999));
			screen.Execute("type otpTxt " + code);
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Invalid OTP code");
			screen.Execute("type phoneTxt " + national);
			Phone.Drop("ChangePhoneNumber");
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, "Error", "Connection error");
			Assert.NotEqual("1" + national, App.CurrentUser.Phone);
			Phone.Store.Drops = null;
			screen.Execute("type otpTxt " + code);
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Phone number on account has been updated");
			Assert.Equal("1" + national, u.Phone);
			Assert.Equal("1" + national, App.CurrentUser.Phone);
			Assert.IsType<PhotosPage>(HostScreen.TopPage);
		}

		[Fact]
		public void SubscribeFromTheHeaderWaitsUnpaidAndStartsThePlanWhenPaid()
		{
			var u = Phone.NewUser("set.", 1);
			var screen = Phone.LogIn(u.Username, u.Pin);
			screen.Execute("tap SUBSCRIBE");
			Assert.IsType<Subscibe>(HostScreen.TopPage);
			Assert.Contains("20.0ghs", screen.Text);
			Assert.Contains("100.0ghs", screen.Text);

			screen.Execute("toggle premiumButton");
			screen.Execute("pick PayByPicker 1");
			screen.Execute("tap SubscribeBtn");
			Assert.IsType<MomoPay>(HostScreen.TopPage);
			PaystackTx tx = null;
			Phone.Until(() => (tx = Locked(() => Phone.Store.PaystackTransactions.LastOrDefault(x => x.Email == u.Email))) != null);
			Assert.Equal(5000m, tx.Amount);
			Pump(6);
			Assert.IsType<MomoPay>(HostScreen.TopPage);
			Assert.Equal(1, u.SubscriberTypeId);

			Phone.MarkPaid(tx);
			Phone.Alert(screen, null, "Your PREMIUM subscription is active");
			Assert.Equal(3, u.SubscriberTypeId);
			Assert.True(u.SubscriptionExpiry > DateTime.Now.AddDays(27));
			Assert.Equal(("New", tx.Reference), (PaymentOf(u).Kind, PaymentOf(u).TransReference));
			Assert.Equal(3, App.CurrentUser.SubscriberTypeId);
		}

		[Fact]
		public void UpgradeByCardPaysThePriceDifferenceAndChangesThePlan()
		{
			var u = Phone.NewUser("set.", 2, country: 227);
			var screen = OpenSettings(u);
			Item(screen, "Upgrade Subscription");
			Assert.Contains("Current subscription: BASIC", screen.Text);
			screen.Execute("pick picker 2");
			Assert.Contains("Amount Due: USD 8.00", screen.Text);
			screen.Execute("tap PayBtn");
			Assert.IsType<AddCardPage>(HostScreen.TopPage);
			FlutterTx tx = null;
			Phone.Until(() => (tx = Locked(() => Phone.Store.FlutterTransactions.LastOrDefault(x => x.CustomerEmail == u.Email))) != null);
			Assert.Equal((8m, "USD"), (tx.Amount, tx.Currency));
			Pump(6);
			Assert.Equal(2, u.SubscriberTypeId);

			Phone.MarkPaid(tx);
			Phone.Alert(screen, null, "Your account has been upgraded to PRO");
			Assert.Equal(4, u.SubscriberTypeId);
			Assert.Equal(("Upgrade", 2, 4), (PaymentOf(u).Kind, PaymentOf(u).FromTypeId, PaymentOf(u).ToTypeId));
		}

		[Fact]
		public void RenewByMomoMovesTheExpiryByTheMonthsChosen()
		{
			var u = Phone.NewUser("set.", 3, more: x => x.SubscriptionExpiry = DateTime.Now.AddDays(5));
			var expiry = u.SubscriptionExpiry.Value;
			var screen = OpenSettings(u);
			Item(screen, "Renew Subscription");
			screen.Execute("pick MonthsPicker 2");
			Assert.Contains("Amount Due: GHS100.00", screen.Text);
			screen.Execute("tap PayBtn");
			Assert.IsType<MomoPay>(HostScreen.TopPage);
			PaystackTx tx = null;
			Phone.Until(() => (tx = Locked(() => Phone.Store.PaystackTransactions.LastOrDefault(x => x.Email == u.Email))) != null);
			Pump(6);
			Assert.Equal(expiry, u.SubscriptionExpiry);

			Phone.MarkPaid(tx);
			Phone.Alert(screen, null, "Your PREMIUM subscription has been renewed");
			Assert.Equal(expiry.AddMonths(2), u.SubscriptionExpiry);
			Assert.Equal(("Renewal", 2), (PaymentOf(u).Kind, PaymentOf(u).Months));
		}

		[Fact]
		public void DeleteAccountAfterThePinStartsTheDeletion()
		{
			var u = Phone.NewUser("set.", 2);
			var screen = OpenSettings(u);
			Item(screen, "Delete Account");
			screen.Execute(u.Pin);
			Assert.IsType<DeleteAccount>(HostScreen.TopPage);
			screen.Execute("tap DeleteBtn");
			Phone.Alert(screen, null, "deletion request has been received");
			Assert.NotNull(u.DeleteRequested);
		}

		[Fact]
		public void PinAndPhoneRefusals()
		{
			var u = Phone.NewUser("set.", 2);
			var other = Phone.NewUser("set.", 1);
			var screen = OpenSettings(u);
			Item(screen, "Change your PIN");
			screen.Execute("tap ChangePasswordBtn");
			Phone.Alert(screen, null, "Missing entry");
			foreach (var (current, pin, confirm, refusal) in new[] { ("111111", "482916", "482916", "Current PIN is invalid"),
				(u.Pin, "48291", "48291", "A 6-digit PIN required"), (u.Pin, "482916", "482917", "mismatch"), (u.Pin, "123456", "123456", "too easy") })
			{
				screen.Execute("type CurrentPinTxt " + current);
				screen.Execute("type NewPasswordEntry " + pin);
				screen.Execute("type ConfirmNewPasswordEntry " + confirm);
				screen.Execute("tap ChangePasswordBtn");
				Phone.Alert(screen, null, refusal);
			}
			screen.Execute("back");

			Item(screen, "Change Phone Number");
			screen.Execute("000000");
			Phone.Alert(screen, null, "Authentication Failed");
			Item(screen, "Delete Account");
			screen.Execute("000000");
			Phone.Alert(screen, null, "Authentication Failed");
			Assert.Null(u.DeleteRequested);

			Item(screen, "Change Phone Number");
			screen.Execute(u.Pin);
			foreach (var (old, typed, refusal) in new[] { ("209999999", "209999998", "Old number is invalid"),
				(National(u), National(u), "cannot be the same"), (National(u), National(other), "already registered") })
			{
				screen.Execute("type oldPhone " + old);
				screen.Execute("type phoneTxt " + typed);
				screen.Execute("tap continueBtn");
				Phone.Alert(screen, null, refusal);
			}
			Assert.Equal("233" + National(u), u.Phone);
		}

		[Fact]
		public void SubscriptionRefusals()
		{
			var u = Phone.NewUser("set.", 1);
			var screen = Phone.LogIn(u.Username, u.Pin);
			screen.Execute("tap SUBSCRIBE");
			screen.Execute("tap SubscribeBtn");
			Phone.Alert(screen, null, "Please choose your preferred subscription package");
			screen.Execute("toggle basicButton");
			screen.Execute("tap SubscribeBtn");
			Phone.Alert(screen, null, "Indicate your payment method");
			screen.Execute("back");

			// opened offline: the no-connection page, and no error from the prices
			screen.Execute("offline");
			screen.Execute("tap SUBSCRIBE");
			Assert.Contains(HostScreen.TopPage.Navigation.ModalStack, p => p is NoInternetConnectionPage);
			Assert.Empty(screen.Errors);
			screen.Execute("online");
			Assert.Equal(1, u.SubscriberTypeId);

			var b = Phone.NewUser("set.", 2, more: x => x.SubscriptionExpiry = DateTime.Now.AddDays(5));
			screen = OpenSettings(b);
			Item(screen, "Renew Subscription");
			screen.Execute("tap PayBtn");
			Phone.Alert(screen, null, "Select the number of months");
			screen.Execute("back");
			Item(screen, "Upgrade Subscription");
			screen.Execute("tap PayBtn");
			Assert.IsType<UpgradeAccount>(HostScreen.TopPage);
			Assert.Null(HostScreen.PendingPrompt);
			Assert.Null(PaymentOf(b));
		}
	}
}
