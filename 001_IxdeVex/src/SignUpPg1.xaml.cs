/*
 * First sign-up step: it collects first name, surname, email and username, suggests a username
 * built from the names, and checks that the username is free before passing a filled SignUpModel
 * to the next page. When either name field loses focus, GenerateUsername runs; it stores a
 * suggestion in TempUsername and shows it in a label, and the tap handler copies that suggestion
 * into the username box. The continue button checks connectivity, runs Validate, copies the fields
 * into NewUser, asks Utils.UsernameExists, and pushes ValidateData only when no duplicate is
 * reported. Caught exceptions are shown as alerts.
 */
using System;
using Acr.UserDialogs;
using IxdeVex.Views;
using IxdeVex.Views.ErrorAndEmpty;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPg1 : ContentPage
    {
        /// <summary>
        /// Created in the constructor and filled only on continue; this same instance is handed to
        /// ValidateData.
        /// </summary>
        public SignUpModel NewUser { get; set; }
        /// <summary>
        /// Latest suggestion; null until both names are filled. Clearing a name empties only the
        /// label, so the old suggestion stays here.
        /// </summary>
        public string TempUsername { get; set; }
        public SignUpPg1()
        {
            try
            {
                InitializeComponent();

                // The page binds to itself, so XAML bindings resolve against its own properties.
                BindingContext = this;
                NewUser = new SignUpModel();

            }
            catch (Exception ex)
            {
                // Not awaited, because a constructor cannot be async.
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Before any suggestion exists this writes null, which clears the box.
            usernameTxt.Text = TempUsername;
        }

        private void FnameTxt_Unfocused(object sender, FocusEventArgs e)
        {
            GenerateUsername();
        }

        private void SurnameTxt_Unfocused(object sender, FocusEventArgs e)
        {
            GenerateUsername();
        }

        public void GenerateUsername()
        {
            try
            {
                if (!string.IsNullOrEmpty(FnameTxt.Text) && !string.IsNullOrEmpty(SurnameTxt.Text))
                {
                    // Example: names " Ann " and "Lee" with a random 42 give "Ann.Lee42". Every
                    // unfocus draws a new number, so the suggestion changes each time.
                    var username = $"{FnameTxt.Text.Trim()}.{SurnameTxt.Text.Trim()}{Utils.GetRandomNumber(10, 999)}";
                    TempUsername = username;
                    pickUsernamelk.Text = $"Suggested username: {username}";
                }
                else pickUsernamelk.Text = string.Empty;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async void continueBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // When offline, validation and the lookup are skipped entirely.
                if (!App.IsConnected())
                {
                    await Navigation.PushModalAsync(new NoInternetConnectionPage());
                    return;
                }

                if (Validate())
                {
                    NewUser.Fname = FnameTxt.Text.Trim();
                    NewUser.Lname = SurnameTxt.Text.Trim();
                    NewUser.Email = emailTxt.Text;
                    // Email and username are stored as typed, while the names are trimmed.
                    NewUser.Username = usernameTxt.Text;

                    UserDialogs.Instance.ShowLoading("please wait...", MaskType.Gradient);

                    var userNameExists = await Utils.UsernameExists(usernameTxt.Text);
                    // Error set means the name is taken. On both paths the loading overlay is
                    // hidden before the alert or the navigation.
                    if (userNameExists.Error)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Duplicate user name", userNameExists.Message, "OK");
                        usernameTxt.Focus();
                        return;
                    }

                    UserDialogs.Instance.HideLoading();
                    await Navigation.PushModalAsync(new ValidateData(NewUser));
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Checks fields in order and stops at the first failure, with an unawaited alert and a
        /// field marker. Whitespace-only names pass here and become empty after Trim.
        /// </summary>
        private bool Validate()
        {
            try
            {
                if (string.IsNullOrEmpty(FnameTxt.Text))
                {
                    DisplayAlert("Error", "Missing firstname", "OK");
                    Utils.IndicateFieldError(FnameTxt);
                    return false;
                }

                if (string.IsNullOrEmpty(SurnameTxt.Text))
                {
                    DisplayAlert("Error", "Missing surname", "OK");
                    Utils.IndicateFieldError(SurnameTxt);
                    return false;
                }

                if (string.IsNullOrEmpty(emailTxt.Text))
                {
                    DisplayAlert("Error", "Missing Email", "OK");
                    Utils.IndicateFieldError(emailTxt);
                    return false;
                }

                if (!string.IsNullOrEmpty(emailTxt.Text) && !Utils.IsEmailValid(emailTxt.Text))
                {
                    DisplayAlert("Error", "Email is invalid", "OK");
                    Utils.IndicateFieldError(emailTxt);
                    return false;
                }

                if (string.IsNullOrEmpty(usernameTxt.Text))
                {
                    DisplayAlert("Error", "Missing username", "OK");
                    Utils.IndicateFieldError(usernameTxt);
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

        private void emailTxt_Unfocused(object sender, FocusEventArgs e)
        {

        }

        /// <summary>
        /// Gives an early duplicate warning. Continue repeats the lookup, so a pass here does not
        /// replace that later check.
        /// </summary>
        private async void usernameTxt_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(usernameTxt.Text))
                {
                    var userNameExists = await Utils.UsernameExists(usernameTxt.Text.Trim());
                    if (userNameExists.Error)
                    {
                        await DisplayAlert("Duplicate user name", userNameExists.Message, "OK");
                        usernameTxt.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
    }
}
