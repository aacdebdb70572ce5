/*
 * Shows the current user's notifications in a list that is filled in batches of Take items from
 * Utils.GetNotifications. Each time the page appears, it clears the list and loads the first
 * batch. The load-more button adds the next batch, using the current item count as the offset, and
 * the HasMore flag of the first fetched item decides whether the button stays visible. A search
 * box filters the shared Notifications collection by notification type name. Tapping a cell
 * highlights it, and tapping an item shows its message and marks it read, both locally and through
 * Utils.MarkNotificationAsRead.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Collections.ObjectModel;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Essentials;

namespace IxdeVex.Views.BottomNav
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Alerts : ContentPage
    {
        public ObservableCollection<ClientNotificationModel> Notifications { get; set; }
        /// <summary>
        /// Holds the most recently highlighted cell so the next tap can reset its background before
        /// another cell is highlighted.
        /// </summary>
        ViewCell lastCell;
        public int Take { get; set; }
        public int Skip { get; set; }



        public Alerts()
        {
            InitializeComponent();
            Notifications = new ObservableCollection<ClientNotificationModel>();
            Take = 50;
            // Only InitPage reads Skip, for the first batch; later batches take their offset from
            // Notifications.Count instead.
            Skip = 0;
        }

        protected override void OnAppearing()
        {
            // Clearing first means each return to the page rebuilds the list from the start
            // instead of appending the same items again.
            Notifications.Clear();
            InitPage();
        }

        private async void InitPage()
        {
            UserDialogs.Instance.ShowLoading("loading data, please wait...", MaskType.Gradient);
            await Task.Delay(1000);
            var fetched = await Utils.GetNotifications(App.CurrentUser.UserId, Take, Skip);
            // Only the first item's HasMore decides whether the button shows, and an empty result
            // hides it.
            if (fetched.Any())
            {
                if (fetched.FirstOrDefault().HasMore)
                {
                    LoadMoreBtn.IsVisible = true;
                }
                else
                {
                    LoadMoreBtn.IsVisible = false;
                }
            }
            else
            {
                LoadMoreBtn.IsVisible = false;
            }
            foreach (var item in fetched)
            {
                Notifications.Add(item);
            }

            // The list is bound to the observable collection itself, so items that load-more adds
            // later appear without setting ItemsSource again.
            notificationsGrid.ItemsSource = Notifications;
            UserDialogs.Instance.HideLoading();
        }

        private void notificationSearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(notificationSearchTxt.Text))
                {
                    // The match ignores case and surrounding spaces, so typing " pay " matches a
                    // type name "Payment". The result is a separate list, so items loaded
                    // afterwards appear only after the text changes again.
                    var filtered = Notifications.Where(x => x.NotificationTypeName.Trim().ToLower().Contains(notificationSearchTxt.Text.Trim().ToLower())).ToList();
                    notificationsGrid.ItemsSource = null;
                    notificationsGrid.ItemsSource = filtered;
                }
                else
                {
                    // Empty text brings back the full collection.
                    notificationsGrid.ItemsSource = null;
                    notificationsGrid.ItemsSource = Notifications;
                }
                this.BindingContext = this;
            }
            catch (Exception ec)
            {
                DisplayAlert("Error", ec.Message, "OK");
            }
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (lastCell != null)
                {
                    lastCell.View.BackgroundColor = Color.Transparent;
                }
                var viewCell = (ViewCell)sender;
                if (viewCell.View != null)
                {
                    viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                    lastCell = viewCell;
                }
            }
            catch (Exception ec)
            {

            }
        }

        private async void LoadMoreBtn_Clicked(object sender, EventArgs e)
        {
            // The offset is the number of items already shown: with 50 loaded, the request skips
            // 50 and takes the next 50.
            var skip = Notifications.Count();
            UserDialogs.Instance.ShowLoading("loading data, please wait...", MaskType.Gradient);
            await Task.Delay(1000);
            var fetched = await Utils.GetNotifications(App.CurrentUser.UserId, Take, skip);
            UserDialogs.Instance.HideLoading();
            if (fetched.Any())
            {
                if (fetched.FirstOrDefault().HasMore)
                {
                    LoadMoreBtn.IsVisible = true;
                }
                else
                {
                    LoadMoreBtn.IsVisible = false;
                }
            }
            else
            {
                LoadMoreBtn.IsVisible = false;
            }
            foreach (var item in fetched)
            {
                Notifications.Add(item);
            }
        }

        async void notificationsGrid_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (notificationsGrid.SelectedItem!=null)
            {
                var notification = (notificationsGrid.SelectedItem as ClientNotificationModel);
                // The model's IsRead, Status and StatusColor change locally before the server call
                // is awaited.
                notification.IsRead = true;
                DisplayAlert("Alert", notification.Message, "OK");
                notification.Status = "Read";
                notification.StatusColor = "Gray";
                await Utils.MarkNotificationAsRead(notification.Id);
            }
           
        }

    }
}
