/*
 * Runs the phone-verification step of sign-up: it sends a random one-time code by SMS, checks the
 * code the user types, and only then fills the SignUpModel and opens SignUpPage3. The continue
 * button works in two phases selected by SMSSent, and these fields hold state shared by the
 * continue, resend and email handlers. Picking a country sets the dial-code prefix and the phone
 * length limit. Each phone value is built the same way: prefix plus trimmed entry, with the plus
 * sign removed.
 */
using Acr.UserDialogs;
using IxdeVex.Views.ErrorAndEmpty;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidateData : ContentPage
    {
        /// <summary>
        /// The instance passed to the constructor; VerifyBy, country and phone are written onto it
        /// before it is handed to the next page.
        /// </summary>
        public SignUpModel NewUser { get; set; }
        public bool SMSSent { get; set; }
        /// <summary>
        /// OtpCode and OtpPhone record the last code sent and the phone it went to; the second
        /// continue phase needs both to match.
        /// </summary>
        public string OtpCode { get; set; }
        public string OtpPhone { get; set; }
        public ValidateData(SignUpModel newUser)
        {
            try
            {
                InitializeComponent();
                NewUser = newUser;
                // When offline, the no-connection modal is pushed and InitPage is skipped, so the
                // country picker stays empty.
                if (!App.IsConnected())
                {
                    Navigation.PushModalAsync(new NoInternetConnectionPage());
                    return;
                }
                InitPage();
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Declared async void, so the constructor does not wait for the country list; any failure
        /// only shows an alert.
        /// </summary>
        async void InitPage()
        {
            try
            {
                var list = await Utils.GetCountryList();
                countryPicker.ItemsSource = list;
                // Preselects the entry with Id 81, or nothing if the list has none; the next line
                // then sets the prefix text directly.
                countryPicker.SelectedItem = list.FirstOrDefault(x => x.Id == 81);
                ccCode.Text = "+233";
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
        async void WhatIsMyPhoneNumber_Tapped(object sender, EventArgs e)
        {
            await DisplayAlert("Help", "This is refererring to your SIM card number", "OK");
        }
        async void continueBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!App.IsConnected())
                {
                    await Navigation.PushModalAsync(new NoInternetConnectionPage());
                    return;
                }
                // Validate shows its own alert, so a false result just ends the tap.
                if (Validate())
                {
                    // True means stop: the number is taken, the entry is empty, or the lookup
                    // threw.
                    var error = await PhoneNumberError();
                    // Example: prefix "+233" and entry " 201234567 " give "233201234567".
                    var phone = ccCode.Text + phoneTxt.Text.Trim();
                    phone = phone.Replace("+", "").Trim();
                    if (error)
                        return;

                    if (!SMSSent)
                    {
                        UserDialogs.Instance.ShowLoading("Sending OTP to phone, please wait...", MaskType.Gradient);
                        // The code exists only in this page's memory, so leaving the page loses
                        // it.
                        var otpCode = Utils.GetRandomNumber(1000, 9999);
                        OtpCode = otpCode;
                        OtpPhone = phone;
                        string message = $"Your OTP for ElnoVik Sign Up is: {otpCode}\nDon’t share this code with others!";
                        await Utils.SendSMS(phone, message);
                        NewUser.VerifyBy = "SMS";
                        SMSSent = true;
                        otpTxt.IsVisible = true;
                        resendOTPlk.IsVisible = true;
                        UserDialogs.Instance.HideLoading();

                        // This handler is still awaiting during the 20-second wait, and continue
                        // can be tapped meanwhile; after it, the email link is shown only for
                        // countries other than Id 81.
                        await Task.Delay(20000);
                        if ((countryPicker.SelectedItem as NameValuePair).Id == 81)
                        {
                            return;
                        }
                        sendOtpToMailTxt.IsVisible = true;
                    }
                    else
                    {
                        // Example: a code sent to 233201234567 is rejected if the entry was then
                        // edited to another number, even when the digits typed are correct.
                        if (otpTxt.Text != OtpCode || phone != OtpPhone)
                        {
                            await DisplayAlert("OTP", "Invalid OTP code", "OK");
                            return;
                        }
                        if (otpTxt.Text == OtpCode)
                        {
                            NewUser.CountryId = (countryPicker.SelectedItem as NameValuePair).Id;
                            phone = phone.Replace("+", "").Trim();
                            NewUser.Phone = phone;
                            NewUser.CountryName = (countryPicker.SelectedItem as NameValuePair).Name;
                            await Navigation.PushModalAsync(new SignUpPage3(NewUser));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Closes the loading dialog in case the exception came while it was shown.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
        /// <summary>
        /// DisplayAlert is not awaited, so false returns before the user dismisses the alert.
        /// </summary>
        bool Validate()
        {
            try
            {
                if (countryPicker.SelectedItem == null || countryPicker.SelectedIndex == -1)
                {
                    DisplayAlert("Error", "Please select country", "OK");
                    Utils.IndicateFieldError(countryPicker);
                    return false;
                }

                if (string.IsNullOrEmpty(phoneTxt.Text))
                {
                    DisplayAlert("Error", "Missing phone number", "OK");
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
        /// <summary>
        /// Resend skips Validate and the duplicate check; an empty entry makes Trim throw, which is
        /// caught and shown as an alert.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                var phone = ccCode.Text + phoneTxt.Text.Trim();
                phone = phone.Replace("+", "").Trim();
                UserDialogs.Instance.ShowLoading("Sending OTP to phone, please wait...", MaskType.Gradient);
                // The same code is sent again unless the number changed, so a code from an earlier
                // message stays valid for the same phone.
                if (phone != OtpPhone)
                    OtpCode = Utils.GetRandomNumber(1000, 9999);
                OtpPhone = phone;
                string message = $"Your OTP for ElnoVik Sign Up is: {OtpCode}\nDon’t share this code with others!";
                await Utils.SendSMS(phone.Trim(), message);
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
        /// <summary>
        /// Returns false only when the lookup succeeds and reports no error; every other path
        /// returns true.
        /// </summary>
        async Task<bool> PhoneNumberError()
        {
            try
            {
                if (!string.IsNullOrEmpty(phoneTxt.Text))
                {
                    var phone = ccCode.Text + phoneTxt.Text.Trim();
                    phone = phone.Replace("+", "").Trim();
                    var exist = await Utils.PhoneExists(phone);
                    if (exist.Error)
                    {
                        // The alert text comes from the lookup result.
                        await DisplayAlert("Duplicate phone number", exist.Message, "OK");
                        Utils.IndicateFieldError(phoneTxt);
                    }

                    return exist.Error;
                }

                return true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
                return true;
            }
        }

        /// <summary>
        /// Sets the prefix from the item's Code and limits the entry to 9 characters for Id 81 and
        /// 15 otherwise.
        /// </summary>
        private void countryPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (countryPicker.SelectedItem == null)
                return;

            var pickerItem = countryPicker.SelectedItem as NameValuePair;
            ccCode.Text = "+" + pickerItem.Code;
            if (pickerItem.Id == 81)
            {
                phoneTxt.MaxLength = 9;
            }
            else
            {
                phoneTxt.MaxLength = 15;
            }
        }

        /// <summary>
        /// Emails the same OtpCode the SMS used, so checking on continue is unchanged; nothing here
        /// checks that a code has already been generated.
        /// </summary>
        private async void SendOTPToMailTapped(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading($"Sending OTP to {NewUser.Email}, please wait...", MaskType.Gradient);
            string message = $"Your OTP for ElnoVik Sign Up is: {OtpCode}\nDon’t share this code with others!";
            var sent = await Utils.SendQuickEmail(NewUser.Email, message, "OTP Code");
            UserDialogs.Instance.HideLoading();
            // A null result counts as failure; any other result counts as sent, and only then is
            // VerifyBy changed to EMAIL.
            if (sent == null)
            {
                await DisplayAlert("Error", "Connection error", "OK");
                return;
            }
            NewUser.VerifyBy = "EMAIL";
            await DisplayAlert("OTP sent", $"OTP sent to {NewUser.Email}", "OK");
        }
    }
}
