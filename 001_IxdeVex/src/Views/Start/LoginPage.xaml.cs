using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using IxdeVex.Views.Start;
using IxdeVex.Views.ForgotPassword;
using IxdeVex.Views.BottomNav;
using SQLite;

namespace IxdeVex.Views.Start
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        SQLiteAsyncConnection _connection;
        public LoginPage()
        {
            InitializeComponent();

            // Bind Properties
            this.BindingContext = this;

            // Dynamically get background image from the given list using
            // the index
            this.BackgroundImageSource = ImageSource.FromFile(GetBackgroundImage());

            _connection = DependencyService.Get<ISQLiteDb>().GetConnection();

            //Delete some unnecessary files
            Utils.DeleteUnwantedFiles();
        }


        /// <summary>
        /// Runs on every appearance, not once; an existing table keeps its rows.
        /// </summary>
        protected async override void OnAppearing()
        {
            //Create CacheUser Table if not exists
            await _connection.CreateTableAsync<CacheUser>();
        }

        string GetBackgroundImage()
        {
            // Init list of image strings
            List<string> wallpapersNames = new List<string>() { "bg1.jpg", "bg2.jpg", "bg3.jpg" };

            //generate random number for indexing
            Random random = new Random();
            // Next excludes its upper bound, so with three names the index is 0, 1 or 2, and
            // adding a name to the list needs no other change.
            int index = random.Next(0, wallpapersNames.Count);

            //return random image string
            return wallpapersNames[index];
        }


        async void ForgetPasswordBtn_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushModalAsync(new ForgetPasswordStart());
        }

        async void LoginBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Checked first, so no loader is shown while offline.
                if (!App.IsConnected())
                {
                    await this.Navigation.PushModalAsync(new ErrorAndEmpty.NoInternetConnectionPage());
                    return;
                }

                //Validated each input
                if (string.IsNullOrWhiteSpace(UsernameTxt.Text))
                {
                    Utils.IndicateFieldError(UsernameTxt);
                    await this.DisplayAlert("Error", "Missing username", "OK");
                    return;
                }
                if (string.IsNullOrWhiteSpace(PasswordEntry.Text))
                {
                    Utils.IndicateFieldError(PasswordEntry);
                    await this.DisplayAlert("Error", "Missing password", "OK");
                    return;
                }


                // Values are used untrimmed. The username is also the PBKDF2 salt for the cached
                // hash below, so the same pin under another username, or with extra spaces, gives
                // a different stored value.
                string username = UsernameTxt.Text;
                string pin = PasswordEntry.Text;


                //Show loader
                UserDialogs.Instance.ShowLoading("Validating credentials, please wait...", MaskType.Black);


                //This methods returns a customer validates his login or not
                var validatedUser = await Utils.ValidateLogin(username, pin);
                // Error is checked before suspension, so suspended accounts are never mapped to
                // the device or cached.
                if (validatedUser.Error)
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Access Denied", validatedUser.Message, "OK");
                    UserDialogs.Instance.HideLoading();
                    return;
                }



                //Check if the user is suspended
                if (validatedUser.AccountSuspended == true)
                {
                    // The loader is hidden before navigating, or it would stay over the pushed
                    // page.
                    UserDialogs.Instance.HideLoading();
                    //Navigate the customer to the suspended account page
                    await this.Navigation.PushModalAsync(new NavigationPage(new AccountSuspended()));
                    return;
                }


                //Map the customer to the current device

                //Get the device id
                string deviceHash = Utils.GetDeviceId();
                // Mapping runs before the local cache is replaced, so if it throws, the catch
                // reports it and the previous cached login is left as it was.
                await Utils.MapUserToDevice(validatedUser.UserId, deviceHash);


                //Create a CacheUser
                var cacheUser = new CacheUser()
                {
                    Username = username,
                    Password = Convert.ToBase64String(new Rfc2898DeriveBytes(pin, Encoding.UTF8.GetBytes(username), 10000, HashAlgorithmName.SHA256).GetBytes(32))
                };

                // Read these rows before any deletes. Both they and every CacheUser are removed
                // before the new entries are inserted, so earlier logins don't stay cached.
                var cachedUsers = await _connection.Table<SignUpModel>().ToListAsync();

                //Delete all previous logins for security purposes
                await _connection.DeleteAllAsync<CacheUser>();
                foreach (var user in cachedUsers)
                {
                    await _connection.DeleteAsync(user);
                }               

                //Cache user username and a hash of the pin
                await _connection.InsertAsync(cacheUser);
                //Cache user details
                await _connection.InsertAsync(validatedUser);

                //Initialize current user
                App.CurrentUser = validatedUser;


                //Update the subscription for the user
                await StartTempPage.UpdateSubscription(username);


                //Check if the customer is a Ghanaian
                await Utils.IsGhanaianUser(validatedUser.UserId);


                //Hide loader
                UserDialogs.Instance.HideLoading();


                //Send the user to Bottom nav
                await this.Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));

            }
            catch (Exception ex)
            {
                // Any failure after ShowLoading lands here, so the loader is hidden before the
                // alert.
                UserDialogs.Instance.HideLoading();
                await this.DisplayAlert("Error", ex.Message, "OK");
            }
        }


        /// <summary>
        /// Returning true swallows the hardware back button, so the login page can't be dismissed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        async void SignUpBtn_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushModalAsync(new SignUpStart());
        }
    }
}
