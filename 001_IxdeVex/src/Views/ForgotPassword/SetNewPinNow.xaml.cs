/*
 * Lets a user set a new six-digit PIN after a forgotten-password step, using the user model and
 * one-time code handed to the constructor. The click handler runs checks in order, stopping at the
 * first failure with an alert: connectivity, the typed code against the stored one, empty fields,
 * PIN format, confirmation match and the forbidden list. Only after all checks pass does it send
 * the client id and PIN to Utils.ReplacePin behind a loading overlay, then open the login page
 * modally on success.
 */
using Acr.UserDialogs;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.ForgotPassword
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetNewPinNow : ContentPage
    {

        public SignUpModel User { get; set; }
        public string Otp { get; set; }

        public SetNewPinNow(SignUpModel model, string otp)
        {
            InitializeComponent();
            User = model;
            Otp = otp;
            accntName.Text = "Welcome " + User.Fname + " " + User.Lname;
        }


        private async void ChangePasswordBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!App.IsConnected())
                {
                    await DisplayAlert("Connection Error", "Internet connectio failed", "OK");
                    return;
                }

                // The code is checked only against the value passed to the constructor, with no
                // server call.
                if (otpTxt.Text != Otp)
                {
                    await DisplayAlert("Invalid OTP", "Invalid OTP Pin", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(NewPasswordEntry.Text) ||
                string.IsNullOrEmpty(ConfirmNewPasswordEntry.Text))
                {
                    await DisplayAlert("Error", "Missing entry, provide values for all fields", "OK");
                    return;
                }

                string pin1 = NewPasswordEntry.Text;
                string pin2 = ConfirmNewPasswordEntry.Text;

                // This check also makes the int.Parse below unable to throw, since the text is
                // exactly six digits.
                if (pin1.Length != 6 || !pin1.All(char.IsDigit))
                {
                    await DisplayAlert("Error", $"A 6-digit PIN required", "OK");
                    return;
                }

                // pin2 is never format-checked itself, but it must equal pin1, so it is six digits
                // whenever this passes.
                if (!String.Equals(pin1, pin2, StringComparison.CurrentCulture))
                {
                    await DisplayAlert("Error", $"PIN and confirmation mismatch", "OK");
                    return;
                }

                // Leading zeros drop in the parse, so "012345" is looked up as 12345; the all-zero
                // PIN is matched by its text.
                if (App.ForbiddenPins.Contains(int.Parse(NewPasswordEntry.Text)) || NewPasswordEntry.Text == "000000")
                {
                    await DisplayAlert("PIN is rejected", "You PIN " + pin1 + " is too easy to be guessed by another person. Please use a new PIN", "OK");
                    return;
                }



                var request = new ReplacePinModel
                {
                    ClientId = User.UserId,
                    NewPin = pin1
                };

                UserDialogs.Instance.ShowLoading("saving new pin...", MaskType.Gradient);
                await Task.Delay(2000);

                var response = await Utils.ReplacePin(request);

                // The overlay is hidden before the result is read; if ReplacePin throws, the catch
                // hides it instead.
                UserDialogs.Instance.HideLoading();

                if (!response.Error)
                {
                    await DisplayAlert("Successful", response.Message, "OK");
                    await Navigation.PushModalAsync(new Start.LoginPage());
                }
                else
                {
                    await DisplayAlert("Error", response.Message, "OK");
                }


            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

    }
}
