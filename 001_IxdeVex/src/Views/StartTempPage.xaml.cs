/*
 * Startup page that decides where the app goes first. It asks for storage and camera permission,
 * shows a loader, opens the SQLite connection and creates the four tables. It then loads the first
 * cached SignUpModel row and refreshes it from the subscription summary. After that it routes to
 * the account-suspended page, the subscription-renewal page, the bottom navigation page, or the
 * login page. The static connection is shared by every method, so it must be assigned in Loading
 * before any other method runs.
 */
using Acr.UserDialogs;
using Rg.Plugins.Popup.Extensions;
using IxdeVex.Views.BottomNav;
using IxdeVex.Views.Start;
using SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartTempPage : ContentPage
    {
        /// <summary>
        /// Null until Loading assigns it; InitDBTables, GetCacheUser and UpdateSubscription all
        /// dereference it.
        /// </summary>
        static SQLiteAsyncConnection _connection;
        /// <summary>
        /// Only UpdateSubscription sets this, and only to true; nothing here resets it to false.
        /// </summary>
        public static bool AccountSuspended { get; set; }
        public StartTempPage()
        {
            InitializeComponent();
            // The constructor does not await this, so the page is shown while the startup steps
            // run.
            Loading();
        }
        public async Task Loading()
        {
            //Get permission
            var storageStatus = await Utils.GetStoragePermission();
            await Utils.GetCameraPermission();

            // Only the storage result decides; the camera result is discarded. A denied storage
            // permission shows an alert and then ends the process.
            if (storageStatus != PermissionStatus.Granted) {
                await DisplayAlert("Access Denied.", "Access Denied by user", "OK");
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }

            //Start loader
            UserDialogs.Instance.ShowLoading("Loading scores, please wait...", MaskType.Black);
            await Task.Delay(2000);


            //Initialise and create tables if not exist
            _connection = DependencyService.Get<ISQLiteDb>().GetConnection();
            InitDBTables();

            //Load cache user
            var _user = GetCacheUser();

            if (_user != null)
            {
                await UpdateSubscription(_user.Username);
                Utils.DeleteUnwantedFiles();

                // Suspension is checked before expiry, so a user who is both suspended and expired
                // is sent to the suspension page.
                if (AccountSuspended)
                {
                    UserDialogs.Instance.HideLoading();
                    await Navigation.PushModalAsync(new NavigationPage(new IxdeVex.Views.AccountSuspended()));
                    return;
                }

                //Check if subscription has expired
                if (App.HasSubscriptionExpired)
                {
                    UserDialogs.Instance.HideLoading();
                    await Navigation.PushModalAsync(new IxdeVex.Views.Settings.RenewSubsciption());
                    return;
                }

                //Update if user is Ghanaian or Not
                await Utils.IsGhanaianUser(_user.UserId);

                await Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));
            }
            else
            {
                await Navigation.PushModalAsync(new LoginPage());
                // Here the loader is hidden after the login page is pushed, not before.
                UserDialogs.Instance.HideLoading();
            }
        }

        public async static Task UpdateSubscription(string username)
        {
            var summary = await Utils.GetCurrentSubscriptionSummary(username);

            if (summary.AccountSuspended)
            {
                AccountSuspended = true;
            }

            // The profile is copied only when the summary carries a positive Id.
            if (summary.Id > 0)
            {
                var cachedUsers = _connection.Table<SignUpModel>().ToListAsync().Result;
                var user = cachedUsers.FirstOrDefault();
                user.Fname = summary.Fname;
                user.Lname = summary.Lname;
                user.Email = summary.Email;
                user.Phone = summary.Phone;
                
                // The subscriber type name is replaced only when the type id differs from the
                // cached one.
                if (user.SubscriberTypeId != summary.Id)
                {
                    user.SubscriberTypeId = summary.Id;
                    user.SubscriberTypeName = summary.Name;
                }
                await _connection.UpdateAsync(user);
                // This replaces the App.CurrentUser that GetCacheUser set with the updated row.
                App.CurrentUser = user;
            }
        }

        static void InitDBTables()
        {
            // Each .Result blocks, so the tables are created one after another before the method
            // returns.
            _ = _connection.CreateTableAsync<CacheUser>().Result;
            _ = _connection.CreateTableAsync<SignUpModel>().Result;
            _ = _connection.CreateTableAsync<ScoreBookItem>().Result;
            _ = _connection.CreateTableAsync<GenreList>().Result;
        }

        public static SignUpModel GetCacheUser()
        {
            // This makes sure the SignUpModel table exists before it is read. It still needs
            // _connection to be assigned already.
            InitDBTables();
            var cachedUsers = _connection.Table<SignUpModel>().ToListAsync().Result;
            if (cachedUsers.Any())
            {
                // If there are several cached rows, the first one returned is used. As a side
                // effect, App.CurrentUser is set to that row.
                var user = cachedUsers.FirstOrDefault();
                App.CurrentUser = user;
                return user;
            }
            return null;
        }
    }
}
