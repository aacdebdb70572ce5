/*
 * Runs the first step of a PIN reset. It requires username, email and phone, stopping at the first
 * empty one with an alert and a field mark. It then looks the user up by all three and, on a
 * match, texts a random numeric code to the typed phone. Finally it opens the next page modally
 * with the user and that code, which is also kept in OtpCode.
 */
namespace IxdeVex.Views.ForgotPassword
{
    using Acr.UserDialogs;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgetPasswordStart : ContentPage
    {
        /// <summary>
        /// Set only after the SMS call has been awaited, and never cleared on this page.
        /// </summary>
        public bool SMSSent { get; set; }

        public string OtpCode { get; set; }

        public ForgetPasswordStart()
        {
            this.InitializeComponent();
        }

        private async void continueBtn_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(usernameTxt.Text))
            {
                await DisplayAlert("Error", "Missing username\nPlease provide data for all fields", "OK");
                Utils.IndicateFieldError(usernameTxt);
                return;
            }

            if (string.IsNullOrEmpty(emailTxt.Text))
            {
                await DisplayAlert("Error", "Missing email address\nPlease provide data for all fields", "OK");
                Utils.IndicateFieldError(emailTxt);
                return;
            }

            if (string.IsNullOrEmpty(phoneTxt.Text))
            {
                await DisplayAlert("Error", "Missing phone number\nPlease provide data for all fields", "OK");
                Utils.IndicateFieldError(phoneTxt);
                return;
            }

            // Emptiness is checked before trimming, so a field of only spaces passes validation
            // and is looked up as an empty string.
            UserDialogs.Instance.ShowLoading("validating details...", MaskType.Clear);
            var user = await Utils.GetUserByUsernameAndPhone(usernameTxt.Text.Trim(), phoneTxt.Text.Trim(), emailTxt.Text.Trim());
            UserDialogs.Instance.HideLoading();

            // A false Error means a match; otherwise the lookup's Message is shown.
            if (user.Error == false)
            {
                UserDialogs.Instance.ShowLoading("Sending OTP to phone, please wait...", MaskType.Clear);
                var otp = Utils.GetRandomNumber(1000, 9999);
                OtpCode = otp;
                string message = "Your OTP for ElnoVik Sign Up is: " + otp + "\nDon’t share this code with others!";
                await Utils.SendSMS(phoneTxt.Text.Trim(), message, null);
                SMSSent = true;
                UserDialogs.Instance.HideLoading();
                // The alert names the phone stored on the found user, while the SMS went to the
                // typed number.
                await DisplayAlert("OTP sent", "an OTP has been sent to " + user.Phone, "OK");
                await Navigation.PushModalAsync(new NavigationPage(new SetNewPinNow(user, OtpCode)));
            }
            else
            {
                await DisplayAlert("User not found", user.Message, "OK");
            }
        }
    }
}
