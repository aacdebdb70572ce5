using System;
using System.Linq;
using System.Text.RegularExpressions;
using ElnoVikServer;
using IxdeVex.Views.BottomNav;
using IxdeVex.Views.ErrorAndEmpty;
using IxdeVex.Views.ForgotPassword;
using IxdeVex.Views.Settings;
using IxdeVex.Views.Start;
using Xamarin.Forms;
using Xamarin.Forms.Host;
using Xunit;

namespace IxdeVex.Tests
{
	// Issue 3: sign-up in four steps from LoginPage (SignUpStart, PrivacySimple, SignUpPg1, ValidateData, SignUpPage3,
	// SignupConfirm) and PIN recovery (ForgetPasswordStart, SetNewPinNow). Every sign-up uses its own username and phone.
	public class SignUpTests
	{
		static string Tag() => Guid.NewGuid().ToString("N").Substring(0, 8);

		// A Ghana national number (9 digits) nobody holds.
		static string FreshPhone() => "20" + (Math.Abs(Guid.NewGuid().GetHashCode()) % 10000000).ToString("D7");

		static T Top<T>() where T : Page
		{
			Phone.Until(() => HostScreen.TopPage is T);
			return (T)HostScreen.TopPage;
		}

		// The latest one-time code the SMS gateway (or the mail sender) holds for a number (or an address).
		static string CodeSentTo(string to, bool mail = false)
		{
			lock (Phone.Store.Sync)
			{
				var box = mail ? Phone.Store.MailOutbox : Phone.Store.SmsOutbox;
				var m = box.LastOrDefault(x => x.To == to && x.Text.Contains("OTP"));
				return m == null ? null : Regex.Match(m.Text, @"is: (\d{4})").Groups[1].Value;
			}
		}

		static int Count(System.Collections.Generic.List<OutMessage> box, string to)
		{
			lock (Phone.Store.Sync)
				return box.Count(x => x.To == to);
		}

		// LoginPage → SignUpStart → Agree → SignUpPg1.
		static HostScreen OpenSignUpPg1()
		{
			var screen = Phone.Start();
			screen.Execute("tap SignUpBtn");
			Top<SignUpStart>();
			screen.Execute("tap agreeBtn");
			Top<SignUpPg1>();
			return screen;
		}

		// Step 1 filled with a fresh name, continued to ValidateData.
		static (HostScreen, string) OpenValidateData()
		{
			var screen = OpenSignUpPg1();
			var username = "new." + Tag();
			screen.Execute("type FnameTxt Kwesi");
			screen.Execute("type SurnameTxt Arthur");
			screen.Execute("type emailTxt " + username + "@mail.example");
			screen.Execute("type usernameTxt " + username);
			screen.Execute("tap continueBtn");
			Top<ValidateData>();
			Phone.Until(() => screen.Text.Contains("*1 Ghana"));
			return (screen, username);
		}

		// Opens a sign-up page on top of the one now shown, as the step before it does.
		static void Push(Page page)
		{
			HostScreen.TopPage.Navigation.PushModalAsync(page);
			Phone.Until(() => HostScreen.TopPage == page);
		}

		static SignUpModel StepTwoDone()
		{
			var t = Tag();
			return new SignUpModel { Fname = "Abena", Lname = "Sarpong" + t, Email = t + "@mail.example", Username = "abena." + t, Phone = "233" + FreshPhone(), CountryId = 81, CountryName = "Ghana", VerifyBy = "SMS" };
		}

		[Fact]
		public void SignUpStartShowsPrivacyAndTermsAndAgreeOpensStepOne()
		{
			var screen = Phone.Start();
			screen.Execute("tap SignUpBtn");
			Top<SignUpStart>();
			Assert.Contains("Welcome to ElnoVik", screen.Text);

			screen.Execute("tap policyLink");
			Top<PrivacySimple>();
			Assert.Contains("pdf " + Phone.Root + "Images/" + Phone.Store.Settings.Privacy, screen.Text);
			screen.Execute("back");
			screen.Execute("tap termsLink");
			Top<PrivacySimple>();
			Assert.Contains("\"Terms of Service\"", screen.Text);
			Assert.Contains("pdf " + Phone.Root + "Images/" + Phone.Store.Settings.TermsAndConditions, screen.Text);
			screen.Execute("back");

			screen.Execute("tap agreeBtn");
			Top<SignUpPg1>();
		}

		[Fact]
		public void StepOneSuggestsAUsernameAndHandsTheNewUserOn()
		{
			var screen = OpenSignUpPg1();
			var first = "K" + Tag();
			screen.Execute("type FnameTxt " + first);
			screen.Execute("type SurnameTxt Arthur");
			var suggested = Regex.Match(screen.Text, "Suggested username: (" + first + @"\.Arthur\d{2,3})\b").Groups[1].Value;
			Assert.NotEqual("", suggested);
			screen.Execute("tap pickUsernamelk");
			Assert.Contains("entry usernameTxt \"" + suggested + "\"", screen.Text);
			screen.Execute("type emailTxt " + first + "@mail.example");
			screen.Execute("tap continueBtn");

			var user = Top<ValidateData>().NewUser;
			Assert.Equal((first, "Arthur", first + "@mail.example", suggested), (user.Fname, user.Lname, user.Email, user.Username));
		}

		[Fact]
		public void StepTwoSendsACodeBySmsAndTheCodeReadFromTheGatewayMovesOn()
		{
			var (screen, username) = OpenValidateData();
			var phone = FreshPhone();
			screen.Execute("type phoneTxt " + phone);
			var sent = System.Diagnostics.Stopwatch.StartNew();
			screen.Execute("tap continueBtn");
			Phone.Until(() => CodeSentTo("233" + phone) != null);
			lock (Phone.Store.Sync)
				Assert.Contains(Phone.Store.SmsLog, x => x.Phone == "233" + phone && x.Message.Contains(CodeSentTo("233" + phone)));

			screen.Execute("type otpTxt 0000");
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Invalid OTP code");

			// After the 20 s wait a Ghana number is not offered the e-mail code.
			screen.Execute("wait " + Math.Max(1, 21 - sent.Elapsed.TotalSeconds));
			Assert.DoesNotContain("Send OTP to my email instead", screen.Text);

			// Resend: the same code again, to the number without "+", and logged.
			screen.Execute("tap link \"Resend OTP\"");
			Phone.Until(() => Count(Phone.Store.SmsOutbox, "233" + phone) == 2);
			lock (Phone.Store.Sync)
				Assert.Equal(2, Phone.Store.SmsLog.Count(x => x.Phone == "233" + phone));

			// the code holds only for the number it was sent to
			screen.Execute("type phoneTxt " + FreshPhone());
			screen.Execute("type otpTxt " + CodeSentTo("233" + phone));
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Invalid OTP code");
			screen.Execute("type phoneTxt " + phone);

			screen.Execute("type otpTxt " + CodeSentTo("233" + phone));
			screen.Execute("tap continueBtn");
			var user = Top<SignUpPage3>().NewUser;
			Assert.Equal((username, "233" + phone, 81, "Ghana", "SMS"), (user.Username, user.Phone, user.CountryId, user.CountryName, user.VerifyBy));
		}

		[Fact]
		public void StepTwoOutsideGhanaCanSendTheCodeByEmail()
		{
			var (screen, username) = OpenValidateData();
			screen.Execute("pick countryPicker 2");
			Assert.Contains("entry ccCode \"+234\"", screen.Text);
			var phone = "803" + FreshPhone().Substring(2);
			screen.Execute("type phoneTxt " + phone);
			screen.Execute("tap continueBtn");
			Phone.Until(() => CodeSentTo("234" + phone) != null);
			Phone.Until(() => screen.Text.Contains("Send OTP to my email instead"), 30);
			Phone.Drop("SendQuickEmail");
			screen.Execute("tap sendOtpToMailTxt");
			Phone.Alert(screen, "Error", "Connection error");
			Phone.Store.Drops = null;
			screen.Execute("tap sendOtpToMailTxt");
			Phone.Alert(screen, null, "OTP sent to " + username + "@mail.example");

			var code = CodeSentTo(username + "@mail.example", mail: true);
			Assert.Equal(CodeSentTo("234" + phone), code);
			screen.Execute("type otpTxt " + code);
			screen.Execute("tap continueBtn");
			var user = Top<SignUpPage3>().NewUser;
			Assert.Equal((156, "Nigeria", "EMAIL"), (user.CountryId, user.CountryName, user.VerifyBy));
		}

		[Fact]
		public void StepThreeTakesLevelGenreAndComposer()
		{
			var screen = Phone.Start();
			var model = StepTwoDone();
			Push(new SignUpPage3(model));
			Phone.Until(() => screen.Text.Contains("Professional") && screen.Text.Contains("Hymns") && screen.Text.Contains("Other"));

			screen.Execute("pick levelPicker 2");
			screen.Execute("pick genrePicker 5");
			screen.Execute("pick composerPicker 3");
			screen.Execute("tap completeBtn");
			Top<SignupConfirm>();
			Assert.Equal((2, "Intermediate", 2, "Hymns", 3, "Yaw Boateng"), (model.MusicLevel, model.MusicLevelName, model.GenreId, model.GenreName, model.ComposerId, model.ComposerName));
		}

		[Fact]
		public void ConfirmRegistersAFreeAccountWithItsFirstPinAndTheUserLogsIn()
		{
			var screen = Phone.Start();
			var model = StepTwoDone();
			model.MusicLevel = 1; model.MusicLevelName = "Beginner"; model.GenreId = 1; model.GenreName = "Gospel";
			Push(new SignupConfirm(model));
			Assert.Contains("\"" + model.Username + "\"", screen.Text);
			Assert.Contains("\"" + model.Phone + "\"", screen.Text);

			screen.Execute("tap submitBtn");
			Phone.Until(() => HostScreen.PendingPrompt != null);
			var message = HostScreen.ShowPrompt(HostScreen.PendingPrompt);
			Assert.Contains("Sign up response", message);
			var pin = Regex.Match(message, @"PIN is (\d{6})").Groups[1].Value;
			User stored;
			lock (Phone.Store.Sync)
				stored = Phone.Store.FindUserByName(model.Username);
			Assert.Equal((pin, 1, model.Phone), (stored.Pin, stored.SubscriberTypeId, stored.Phone));
			screen.Execute("1");

			Top<LoginPage>();
			screen.Execute("type UsernameTxt " + model.Username);
			screen.Execute("type PasswordEntry " + pin);
			screen.Execute("tap LoginBtn");
			Top<PhotosPage>();
			Assert.Equal(stored.UserId, App.CurrentUser.UserId);
		}

		[Fact]
		public void SetNewPinWithTheCodeAndTheUserLogsInWithIt()
		{
			var u = Phone.NewUser("pin.", 1);
			var typed = "0" + u.Phone.Substring(3);
			var screen = Phone.Start();
			screen.Execute("tap ForgetPasswordBtn");
			Top<ForgetPasswordStart>();
			screen.Execute("type usernameTxt " + u.Username);
			screen.Execute("type emailTxt " + u.Email);
			screen.Execute("type phoneTxt " + typed);
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "an OTP has been sent to " + u.Phone);
			var page = Top<SetNewPinNow>();
			Assert.Equal(CodeSentTo(typed), page.Otp);
			Assert.Contains("Welcome " + u.Fname + " " + u.Lname, screen.Text);

			screen.Execute("type otpTxt " + page.Otp);
			screen.Execute("type NewPasswordEntry 482915");
			screen.Execute("type ConfirmNewPasswordEntry 482915");
			screen.Execute("tap ChangePasswordBtn");
			Phone.Alert(screen, null, "Your PIN has been reset");
			Assert.Equal("482915", u.Pin);

			Top<LoginPage>();
			screen.Execute("type UsernameTxt " + u.Username);
			screen.Execute("type PasswordEntry 482915");
			screen.Execute("tap LoginBtn");
			Top<PhotosPage>();
		}

		[Fact]
		public void SignUpRefusesOfflineMissingOrTakenDataAndMissingChoices()
		{
			var screen = Phone.Start();
			screen.Execute("tap SignUpBtn");
			screen.Execute("offline");
			screen.Execute("tap agreeBtn");
			Top<NoInternetConnectionPage>();
			screen.Execute("online");
			screen.Execute("back");
			screen.Execute("tap agreeBtn");
			Top<SignUpPg1>();

			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Missing firstname");
			screen.Execute("type FnameTxt Kwesi");
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Missing surname");
			screen.Execute("type SurnameTxt Arthur");
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Missing Email");
			screen.Execute("type emailTxt kwesi.mail.example");
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Email is invalid");
			screen.Execute("type emailTxt kwesi@mail.example");
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Missing username");
			screen.Execute("type usernameTxt ama.owusu");
			Phone.Alert(screen, null, "The username ama.owusu is already taken");
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Duplicate user name");
			Top<SignUpPg1>();

			screen.Execute("type usernameTxt new." + Tag());
			screen.Execute("tap continueBtn");
			Top<ValidateData>();
			Phone.Until(() => screen.Text.Contains("*1 Ghana"));
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Missing phone number");
			screen.Execute("type phoneTxt 201112223");
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "The phone number 233201112223 is already registered");
			Top<ValidateData>();

			Push(new SignUpPage3(StepTwoDone()));
			Phone.Until(() => screen.Text.Contains("Professional"));
			screen.Execute("tap completeBtn");
			Phone.Alert(screen, null, "Please indicate your level in music");
			screen.Execute("pick levelPicker 1");
			screen.Execute("tap completeBtn");
			Phone.Alert(screen, null, "your favorite style or genre");
			Top<SignUpPage3>();
		}

		[Fact]
		public void PinRecoveryRefusesEmptyFieldsUnknownUsersWrongCodesAndWeakPins()
		{
			var u = Phone.NewUser("pin.", 1);
			var typed = "0" + u.Phone.Substring(3);
			var screen = Phone.Start();
			screen.Execute("tap ForgetPasswordBtn");
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Missing username");
			screen.Execute("type usernameTxt " + u.Username);
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Missing email address");
			screen.Execute("type emailTxt " + u.Email);
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Missing phone number");
			screen.Execute("type phoneTxt 0209999999");
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "User not found");
			Top<ForgetPasswordStart>();

			screen.Execute("type phoneTxt " + typed);
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "OTP sent");
			Top<SetNewPinNow>();
			screen.Execute("type otpTxt 0000");
			screen.Execute("tap ChangePasswordBtn");
			Phone.Alert(screen, null, "Invalid OTP Pin");
			screen.Execute("type otpTxt " + CodeSentTo(typed));
			screen.Execute("tap ChangePasswordBtn");
			Phone.Alert(screen, null, "Missing entry");
			foreach (var (pin, confirm, refusal) in new[] { ("12345", "12345", "A 6-digit PIN required"), ("482915", "482916", "PIN and confirmation mismatch"), ("111111", "111111", "too easy"), ("000000", "000000", "too easy") })
			{
				screen.Execute("type NewPasswordEntry " + pin);
				screen.Execute("type ConfirmNewPasswordEntry " + confirm);
				screen.Execute("tap ChangePasswordBtn");
				Phone.Alert(screen, null, refusal);
			}
			Top<SetNewPinNow>();
			Assert.Equal("246810", u.Pin);
		}
	}
}
