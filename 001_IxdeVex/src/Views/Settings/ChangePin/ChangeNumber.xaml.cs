/*
 * Lets the signed-in user replace the phone number on their account after proving they control the
 * new number with a one-time code sent by SMS. Init fills both prefix labels with the user's
 * country code. The continue button works in two phases keyed on SMSSent. The first press
 * validates the input, checks that the new number is not already registered, then sends a code. A
 * later press checks the typed code and number against OtpCode and OtpPhone, then updates the
 * server, the local SQLite user row and App.CurrentUser. The resend tap and the email link deliver
 * the same code again.
 */
using Acr.UserDialogs;
using SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace IxdeVex.Views.Settings.ChangePin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeNumber : ContentPage
    {

        /// <summary>
        /// Static, so it is shared by every instance of the page, and each constructor call
        /// reassigns it.
        /// </summary>
        static SQLiteAsyncConnection _connection;
        public ChangeNumber()
        {
            InitializeComponent();
            _connection = DependencyService.Get<ISQLiteDb>().GetConnection();
            // Init is async void and not awaited, so the page can appear before CCode and the
            // prefix labels are filled.
            Init();
        }

        /// <summary>
        /// False selects the sending phase of continueBtn_Clicked and true selects the verifying
        /// phase; it is never reset to false here.
        /// </summary>
        public bool SMSSent { get; set; }
        /// <summary>
        /// The code is kept with the number it was sent to in OtpPhone, so a code cannot be used
        /// for a different number.
        /// </summary>
        public string OtpCode { get; set; }
        public string OtpPhone { get; set; }
        public ApiResponse CCode { get; set; }
        async void Init()
        {
            CCode = await Utils.GetUserCountryCode(App.CurrentUser.UserId);
            // CCode.Message is used as the prefix text for both the old and the new number.
            ccCode1.Text = CCode.Message;
            ccCode2.Text = CCode.Message;
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Sending OTP to phone, please wait...", MaskType.Black);
                // The number is built as prefix plus trimmed input with every '+' removed, e.g.
                // "+44" and " 7700 " give "447700".
                var phoneNumber = (ccCode2.Text + phoneTxt.Text.Trim()).Replace("+", "").Trim();
                // A new code is made only when the number differs from the last one sent, so
                // resending to the same number keeps earlier SMS codes valid. On the first tap
                // OtpPhone is null, so a code is always generated.
                if (phoneNumber != OtpPhone)
                    OtpCode = Utils.GetRandomNumber(1000, 9999);
                OtpPhone = phoneNumber;
                var otpMessage = "Your OTP for ElnoVik Sign Up is: " + OtpCode + "\nDon’t share this code with others!";
                // If sending throws, the catch runs before SMSSent is set, so the page stays in
                // the sending phase.
                await Utils.SendSMS(phoneNumber, otpMessage, null);
                SMSSent = true;
                otpTxt.IsVisible = true;
                resendOTPlk.IsVisible = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
        private async void continueBtn_Clicked(object sender, EventArgs e)
        {

            try
            {
                if (!App.IsConnected())
                {
                    await DisplayAlert("Error", "Connectivity failed", "OK");
                    return;
                }
                if (Validate())
                {
                    // PhoneNumberError also returns true for empty input or a failed lookup, so
                    // any of these stops the flow here.
                    if (await PhoneNumberError() == true)
                    {
                        return;
                    }
                    if (!SMSSent)
                    {
                        UserDialogs.Instance.ShowLoading("Sending OTP to phone, please wait...", MaskType.Black);
                        string otpCode = Utils.GetRandomNumber(1000, 9999);
                        OtpCode = otpCode;
                        var phoneNumber = (ccCode2.Text + phoneTxt.Text.Trim()).Replace("+", "").Trim();
                        OtpPhone = phoneNumber;
                        var otpMessage = "Your OTP for ElnoVik Sign Up is: " + otpCode + "\nDon’t share this code with others!";
                        await Utils.SendSMS(phoneNumber, otpMessage, null);
                        SMSSent = true;
                        otpTxt.IsVisible = true;
                        resendOTPlk.IsVisible = true;
                        UserDialogs.Instance.HideLoading();
                        //Send to email
                        await Task.Delay(20000);
                        if (!string.IsNullOrEmpty(CCode.Message) && CCode.Message != "+233")
                            sendOtpToMailTxt.IsVisible = true;
                    }
                    else
                    {
                        // The number is rebuilt and compared as well, so editing the number after
                        // the code was sent makes even the correct code fail. Once this check
                        // passes, the next test is always true.
                        if (otpTxt.Text != OtpCode || (ccCode2.Text + phoneTxt.Text.Trim()).Replace("+", "").Trim() != OtpPhone)
                        {
                            await DisplayAlert("OTP", "Invalid OTP code", "OK");
                            return;
                        }
                        if (otpTxt.Text == OtpCode)
                        {
                            UserDialogs.Instance.ShowLoading("changing phone number, please wait...", MaskType.Black);
                            var phoneNumber = (ccCode2.Text + phoneTxt.Text.Trim()).Replace("+", "").Trim();
                            // The server is updated first, and the local record changes only if
                            // the server reports no error.
                            var result = await Utils.ChangePhoneNumber(App.CurrentUser.UserId, phoneNumber);
                            if (result.Error)
                            {
                                UserDialogs.Instance.HideLoading();
                                await DisplayAlert("Error", result.Message, "OK");
                            }
                            else
                            {
                                // The first SignUpModel row in the local table is taken as the
                                // signed-in user. It gets the new phone and is written back before
                                // it replaces App.CurrentUser.
                                var user = _connection.Table<SignUpModel>().ToListAsync().Result.FirstOrDefault();
                                user.Phone = phoneNumber;
                                await _connection.UpdateAsync(user);
                                App.CurrentUser = user;
                                UserDialogs.Instance.HideLoading();
                                await DisplayAlert("Success!", "Phone number on account has been updated", "OK");
                                await Navigation.PushModalAsync(new NavigationPage(new BottomNav.BottomNavigationPage(0)));
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Returns true to mean the flow must stop: when the server reports an error such as an
        /// existing number, when the input is empty, or when the call throws.
        /// </summary>
        private async Task<bool> PhoneNumberError()
        {
            try
            {
                if (!string.IsNullOrEmpty(phoneTxt.Text))
                {

                    // ccCode1 is used here, but Init gives it the same text as ccCode2.
                    var phoneNumber = (ccCode1.Text + phoneTxt.Text.Trim()).Replace("+", "").Trim();
                    var apiResponse = await Utils.PhoneExists(phoneNumber);
                    if (apiResponse.Error)
                    {
                        await DisplayAlert("Duplicate phone number", apiResponse.Message, "OK");
                        Utils.IndicateFieldError(phoneTxt);
                    }
                    return apiResponse.Error;
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
                return true;
            }

        }
        async void SendOTPToMailTapped(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading("Sending OTP to " + App.CurrentUser.Email + ", please wait...", MaskType.Black);
            // Sends whatever OtpCode currently holds, and a null result is treated as a connection
            // failure.
            var sent = await Utils.SendQuickEmail(App.CurrentUser.Email, OtpCode, "OTP Code");
            UserDialogs.Instance.HideLoading();
            if (sent == null)
            {
                await DisplayAlert("Error", "Connection error", "OK");
                return;
            }
            await DisplayAlert("OTP sent", "OTP sent to " + App.CurrentUser.Email, "OK");
        }
        /// <summary>
        /// Checks run in order and the first one that fails marks its field and returns false.
        /// DisplayAlert is not awaited, so the method returns before the alert is dismissed.
        /// </summary>
        private bool Validate()
        {
            try
            {
                if (string.IsNullOrEmpty(oldPhone.Text))
                {
                    DisplayAlert("Error", "Enter old phone number", "OK");
                    Utils.IndicateFieldError(oldPhone);
                    return false;
                }
                if (string.IsNullOrEmpty(phoneTxt.Text))
                {
                    DisplayAlert("Error", "Missing phone number", "OK");
                    Utils.IndicateFieldError(phoneTxt);
                    return false;
                }
                // The old number must match the stored phone exactly once '+' is removed, so stray
                // spaces inside the input make it fail.
                if ((ccCode1.Text.Trim() + oldPhone.Text.Trim()).Replace("+", "") != App.CurrentUser.Phone)
                {
                    DisplayAlert("Error", "Old number is invalid", "OK");
                    Utils.IndicateFieldError(oldPhone);
                    return false;
                }
                // Both sides keep their '+' here, so the comparison still holds because each side
                // has the same prefix form.
                if ((ccCode1.Text.Trim() + oldPhone.Text.Trim()) == (ccCode2.Text.Trim() + phoneTxt.Text.Trim()))
                {
                    DisplayAlert("Error", "Old number and new number cannot be the same", "OK");
                    Utils.IndicateFieldError(phoneTxt);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
                return false;
            }

        }

    }
}
