/*
 * Lets the signed-in user replace their six-digit PIN. When the page is built, it binds to itself
 * and starts loading the stored PIN into CurrentPin behind a loading overlay. The button handler
 * then checks, in order, the connection, that all fields are filled, the current PIN, the format,
 * the confirmation and the forbidden list. It stops with an alert at the first failure. Only after
 * every check passes does it send a ChangePinModel through Utils.ChangePin and, on success, open
 * the settings home modally.
 */
using Acr.UserDialogs;
using IxdeVex.Views.Settings;
using Syncfusion.XForms.Buttons;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Settings.ChangePin
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SetNewPin : ContentPage
	{
		/// <summary>
		/// Set from the response message once InitPage finishes. Until then it is null, so a click
		/// made earlier fails the current-PIN check.
		/// </summary>
		public string CurrentPin { get; set; }
		public SetNewPin()
		{
			InitializeComponent();
			BindingContext = this;
			// InitPage is async void, so the constructor returns before the PIN has arrived.
			InitPage();
		}

		private async void InitPage()
		{
            UserDialogs.Instance.ShowLoading("loading...", MaskType.Gradient);
			await Task.Delay(1000);
			var response = await Utils.GetCurrentPin(App.CurrentUser.UserId);
			CurrentPin = response.Message;
			UserDialogs.Instance.HideLoading();

		}
		async void ChangePasswordBtn_Clicked(System.Object sender, System.EventArgs e)
		{
			try
			{
                if (!App.IsConnected())
                {
					await DisplayAlert("Connection Error", "Internet connectio failed", "OK");
					return;
                }
				if (string.IsNullOrEmpty(NewPasswordEntry.Text) || string.IsNullOrEmpty(ConfirmNewPasswordEntry.Text) || string.IsNullOrEmpty(CurrentPinTxt.Text))
				{
					await DisplayAlert("Error", "Missing entry, provide values for all fields", "OK");
					return;
				}

				// Only the typed entry is trimmed. The fetched value is compared exactly as
				// returned.
				if (CurrentPinTxt.Text.Trim() != CurrentPin)
				{
					await DisplayAlert("Invalid PIN", "Current PIN is invalid", "OK");
					return;
				}
				var newPin = NewPasswordEntry.Text;
				var confirmPin = ConfirmNewPasswordEntry.Text;
				// Rejects anything but exactly six digit characters, such as "12345" or "12a456".
				if (newPin.Length != 6 || !newPin.All(char.IsDigit))
				{
					await DisplayAlert("Error", "A 6-digit PIN required", "OK");
					return;
				}

				if (!string.Equals(newPin, confirmPin, StringComparison.CurrentCulture))
				{
					await DisplayAlert("Error", "PIN and confirmation mismatch", "OK");
					return;
				}

                // int.Parse drops leading zeros, so "001234" is checked as 1234. The literal
                // "000000" test covers the all-zero PIN separately.
                if (App.ForbiddenPins.Contains(int.Parse(NewPasswordEntry.Text)) || NewPasswordEntry.Text == "000000")
                {
					await DisplayAlert("PIN is rejected", "You PIN " + newPin + " is too easy to be guessed by another person. Please use a new PIN","OK");
					return;
                }

                var request = new ChangePinModel()
				{
					ClientId = App.CurrentUser.UserId,
					NewPin = newPin,
					OldPin = CurrentPinTxt.Text.Trim()
				};

                UserDialogs.Instance.ShowLoading("saving new pin...", MaskType.Gradient);
				await Task.Delay(2000);
				var result = await Utils.ChangePin(request);
                // Hiding the overlay here clears it for both the success and the error outcome.
                UserDialogs.Instance.HideLoading();
				if (result.Error == false)
				{
					await DisplayAlert("Successful", result.Message, "OK");
					await Navigation.PushModalAsync(new NavigationPage(new SettingsHome()));
					return;
				}
                await DisplayAlert("Error", result.Message, "OK");

			}
			catch (Exception ex)
			{
                // Clears any overlay still showing when the exception came from ChangePin.
                UserDialogs.Instance.HideLoading();
				await DisplayAlert("Error", ex.Message, "OK");
			}
		}
	}
}
