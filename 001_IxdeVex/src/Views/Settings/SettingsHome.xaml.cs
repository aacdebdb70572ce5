/*
 * Builds the settings menu page and dispatches taps on its rows. The constructor fills a list of
 * TabListItem rows, each with an Order number, and binds the list to actionsGrid. Renewal and
 * upgrade rows are added only for a subscription close to expiry or for subscriber types 2 or 3.
 * Change_Tapped reads the tapped row's Order and opens the matching page modally inside a
 * NavigationPage. Orders 7 and 11 first ask for the PIN and have it validated online.
 * ViewCell_Tapped highlights one cell at a time.
 */
using Acr.UserDialogs;
using IxdeVex.Views.Partials;
using IxdeVex.Views.Settings.ChangePin;
using Syncfusion.SfDataGrid.XForms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsHome : ContentPage
    {
        /// <summary>
        /// Order is the key Change_Tapped dispatches on, so each row's Order must stay unique and
        /// match one of its branches.
        /// </summary>
        public List<TabListItem> Tabs { get; set; }
        public AppSettingsModel Settings { get; set; }
        /// <summary>
        /// Most recently highlighted cell. It is null until the first tap, so the first tap has no
        /// earlier highlight to clear.
        /// </summary>
        ViewCell lastCell;
        public SettingsHome()
        {
            InitializeComponent();
            Tabs = new List<TabListItem>();
            Settings = new AppSettingsModel();
            // InitPage is async void and not awaited, so the constructor returns before the
            // settings finish loading. Until then Settings holds the default model created above.
            InitPage();
        }
        private async void InitPage()
        {
            Tabs.Add(new TabListItem { Title = "Notification Settings", Order = 1, Details = "Configure what actions you want " +
             "\nto be notified about",
                CommandText = "Configure"
            });
            Tabs.Add(new TabListItem { Title = "Personalize the App", Order = 2, Details = "Choose your favorite composers,\ngenres, theme, etc to personalize the App", CommandText = "Configure"});
            Tabs.Add(new TabListItem { Title = "Daily Reminders", Order = 3, Details = "Set a daily practice reminder to grow as a musician",
                CommandText = "Configure"
            });
            Tabs.Add(new TabListItem { Title = "Change your PIN", Order = 4, Details = "Set a new six-digit PIN",
                 CommandText = "Change PIN"
            });
            
            if (App.CurrentSubscriptionProfile.Expiry != null)
            {
                // The result can be negative for an expiry already past, and that still counts as
                // 10 days or less. An expiry 3.5 days ahead gives 3.5 and adds the row. An expiry
                // 12 days ahead adds nothing.
                if (App.CurrentSubscriptionProfile.Expiry.Value.Subtract(DateTime.Now).TotalDays <= 10)
                {
                    Tabs.Add(new TabListItem { Title = "Renew Subscription", Order = 5, Details = "Your current subscription ends in a few days time. Please renew to continue usage of the app",
                        CommandText = "Renew Now"
                    });
                }
            }

            if (App.CurrentUser.SubscriberTypeId == 2 || App.CurrentUser.SubscriberTypeId == 3)
            {
                Tabs.Add(new TabListItem
                {
                    Title = "Upgrade Subscription",
                    Order = 6,
                    Details = "Upgrade your subscription to enjoy more discounts on score purchases. ",
                    CommandText = "Upgrade Now"
                });
            }
            
            Tabs.Add(new TabListItem
            {
                Title = "Change Phone Number",
                Order = 7,
                Details = "Change the phone number on your account",
                CommandText = "Start Now"
            });
            Tabs.Add(new TabListItem { Title = "Restore Purchases", Order = 10, Details = "If you have lost scores you purchased\nin the past, lets help you download them now", 
                CommandText = "Start Now"
            });
            Tabs.Add(new TabListItem { Title = "Delete Account", Order = 11, Details = "Delete your account on the platform. This action is irreversible",
                CommandText = "Delete Now"
            });

            // The source is set after every row is added. A plain List does not notify the grid of
            // later additions.
            actionsGrid.ItemsSource = Tabs;

            // This runs after the grid is bound, so the menu shows before the settings call
            // completes.
            Settings = await Utils.GetAppSettings();
            
        }

        private void actionsGrid_ItemTapped(object sender, ItemTappedEventArgs e)
        {
         
        }

        void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The previous cell is reset first, so only one cell stays highlighted.
                if (lastCell != null)
                    lastCell.View.BackgroundColor = Color.Transparent;
                var viewCell = (ViewCell)sender;
                if (viewCell.View != null)
                {
                    viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                    lastCell = viewCell;
                }
            }
            catch(Exception)
            {

            }
            
        }

        async void Change_Tapped(object sender, EventArgs e)
        {
            
            // The handler expects the sender to be the row's Label, with the row's TabListItem as
            // its BindingContext.
            var label = (sender as Label);
            var tab = label.BindingContext as TabListItem;

            // These are separate ifs, but a row has one Order, so at most one branch runs per tap.
            if (tab.Order == 1)
            {
                await Navigation.PushModalAsync(new NavigationPage(new NotificationSettings()));

            }

            if (tab.Order == 2)
            {
                await Navigation.PushModalAsync(new NavigationPage(new AppPersonalization()));
            }

            if (tab.Order == 3)
            {
                await Navigation.PushModalAsync(new NavigationPage(new Reminder()));
            }

            if (tab.Order == 4)
            {
                await Navigation.PushModalAsync(new NavigationPage(new SetNewPin()));
            }

            if (tab.Order == 5)
            {
                await Navigation.PushModalAsync(new NavigationPage(new RenewSubsciption()));
            }

            if (tab.Order == 6)
            {
                await Navigation.PushModalAsync(new NavigationPage(new UpgradeAccount()));
            }

            if (tab.Order == 7)
            {
                // The prompt takes up to 10 characters on a numeric keyboard. A cancelled or empty
                // entry skips the whole branch without any message.
                var pin = await DisplayPromptAsync("Restricted Area", null, "Authenticate", null, "Enter your PIN", 10, Keyboard.Numeric);
                if (!String.IsNullOrEmpty(pin))
                {

                    if (!App.IsConnected())
                    {
                        await DisplayAlert("Error", "Internet connection required", "OK");
                        return;
                    }
                    // The overlay stays up for a fixed one-second delay plus the validation call.
                    // It is hidden before the result is checked, so the failure alert is not
                    // covered.
                    UserDialogs.Instance.ShowLoading("validating PIN, please wait...", MaskType.Gradient);
                    await Task.Delay(1000);
                    var response = await Utils.ValidatePin(App.CurrentUser.UserId, pin);
                    UserDialogs.Instance.HideLoading();
                    if (response.Error)
                    {
                        await DisplayAlert("Authentication Failed", response.Message, "OK");
                        return;
                    }

                    // The PIN is stored only after validation succeeds, just before the
                    // change-number page opens.
                    App.TempPINCode = pin;
                    await Navigation.PushModalAsync(new NavigationPage(new ChangeNumber()));


                }
            }

            if (tab.Order == 10)
            {
                await Navigation.PushModalAsync(new NavigationPage(new Views.RestoreScoreBook.RestoreScoreBookHome()));
            }
            if (tab.Order == 11)
            {
                // Same PIN, connectivity and validation flow as Order 7, but success opens
                // DeleteAccount.
                var pin = await DisplayPromptAsync("Restricted Area", null, "Authenticate", null, "Enter your PIN", 10, Keyboard.Numeric);
                if (!String.IsNullOrEmpty(pin))
                {

                    if (!App.IsConnected())
                    {
                        await DisplayAlert("Error", "Internet connection required", "OK");
                        return;
                    }
                    UserDialogs.Instance.ShowLoading("validating PIN, please wait...", MaskType.Gradient);
                    await Task.Delay(1000);
                    var response = await Utils.ValidatePin(App.CurrentUser.UserId, pin);
                    UserDialogs.Instance.HideLoading();
                    if (response.Error)
                    {
                        await DisplayAlert("Authentication Failed", response.Message, "OK");
                        return;
                    }
                    App.TempPINCode = pin;
                    await Navigation.PushModalAsync(new NavigationPage(new DeleteAccount()));


                }
            }

        }


    }
}
