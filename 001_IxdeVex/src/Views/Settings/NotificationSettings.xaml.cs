/*
 * Shows the current user's six notification toggles, loaded from their saved settings, and saves
 * them back when the save button is pressed. The constructor starts InitPage without awaiting it.
 * InitPage builds one TabListItem per setting, each tagged with an Order from 1 to 6, and binds
 * the list to actionsGrid. The save handler maps each Order back to a field of
 * NotificationSettingsModel, so the two places must keep the same numbering. Tapping a cell
 * highlights it, and lastCell is used to clear the previous highlight.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Settings
{
 

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationSettings : ContentPage
    {

        /// <summary>
        /// The save handler reads IsOn from these same items, so the values sent are whatever the
        /// items hold at that moment.
        /// </summary>
        public List<TabListItem> Tabs { get; set; }

        /// <summary>
        /// The cell that is currently highlighted; it stays null until the first tap.
        /// </summary>
        ViewCell lastCell;


        public NotificationSettings()
        {
            InitializeComponent();
            Tabs = new List<TabListItem>();

            // InitPage is async void, so the constructor returns before the settings arrive, and
            // Tabs stays empty until then.
            InitPage();

        }

        private async void InitPage()
        {
            var settings = await Utils.GetNotificationSettings(App.CurrentUser.UserId);

            Tabs.Add(new TabListItem { Title = "New Follower", Order = 1, IsOn = settings.NewFollower, Details = "When a new subscriber chooses you as their favorite composer" });
            Tabs.Add(new TabListItem { Title = "Favorites", Order = 2, IsOn = settings.ScoreAddedToFavorites, Details = "When your score is added to a favorites list" });
            Tabs.Add(new TabListItem { Title = "New Comment", Order = 3, IsOn = settings.ScoreComment, Details = "When a comment is posted on your score" });
            Tabs.Add(new TabListItem { Title = "Score Purchase", Order = 4, IsOn = settings.ScorePurchased, Details = "When any of your scores is purchased" });
            Tabs.Add(new TabListItem { Title = "Score Viewed", Order = 5, IsOn = settings.ScoreViewed, Details = "When any of your score is viewed" });
            Tabs.Add(new TabListItem { Title = "Upcoming Events and Programs", Order = 6, IsOn = settings.Events, Details = "Notifications from ElnoVik on upcoming events, programs, etc" });

            // ItemsSource is set only after all six items are added, because a plain List does not
            // notify the view of later additions.
            actionsGrid.ItemsSource = Tabs;
        }

        private async void SaveAllBtn_Clicked(object sender, EventArgs e)
        {
            // The connection is checked before the loading mask appears, so this early return
            // never leaves a mask on screen.
            if (!App.IsConnected())
            {
                await DisplayAlert("Error", "Connection failed", "OK");
                return;
            }
            UserDialogs.Instance.ShowLoading("updating settings, please wait...", MaskType.Black);
            await Task.Delay(1000);

            // Each field is found by its Order; for example, the item with Order 3 supplies
            // ScoreComment. A fresh Guid is generated for Id on every save.
            var result = await Utils.UpdateNotificationSettings(new NotificationSettingsModel
            {
                NewFollower = Tabs.FirstOrDefault(x => x.Order == 1).IsOn,
                ScoreAddedToFavorites = Tabs.FirstOrDefault(x => x.Order == 2).IsOn,
                ScoreComment = Tabs.FirstOrDefault(x => x.Order == 3).IsOn,
                ScorePurchased = Tabs.FirstOrDefault(x => x.Order == 4).IsOn,
                ScoreViewed = Tabs.FirstOrDefault(x => x.Order == 5).IsOn,
                Events = Tabs.FirstOrDefault(x => x.Order == 6).IsOn,
                ClientId = App.CurrentUser.UserId,
                Id = Guid.NewGuid()
            });

            UserDialogs.Instance.HideLoading();

            if (result.Error)
            {
                await DisplayAlert("Error", result.Message, "OK");
            }
            else
            {
                await DisplayAlert("Success!", "Settings updated", "OK");

                // On success, SettingsHome is pushed as a new modal page rather than popping this
                // one.
                await Navigation.PushModalAsync(new NavigationPage(new SettingsHome()));
            }
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The old highlight is cleared first so that only one cell is highlighted at a
                // time.
                if (lastCell != null)
                    lastCell.View.BackgroundColor = Color.Transparent;

                var viewCell = (ViewCell)sender;
                if (viewCell.View != null)
                {
                    viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                    // lastCell is updated only when the tapped cell has a view to colour.
                    lastCell = viewCell;
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
