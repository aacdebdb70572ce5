/*
 * Lets the signed-in user view and change a daily reminder setting. The constructor starts
 * InitPage without awaiting it. InitPage fetches the stored settings and fills in the toggle and
 * the time picker. The toggle keeps the picker enabled only while it is on. Saving first checks
 * connectivity, then sends the toggle state, the picker time and the device's current UTC offset
 * in hours, and reports the server's answer.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.LocalNotifications;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Reminder : ContentPage
    {
        public Reminder()
        {
            InitializeComponent();
            InitPage();
        }

        /// <summary>
        /// This runs as async void from the constructor, so the page can appear before the settings
        /// arrive and fill its controls.
        /// </summary>
        private async void InitPage()
        {
            var notificationSetting = await Utils.GetNotificationSettings(App.CurrentUser.UserId);
            
            stack.IsVisible = true;
            if (notificationSetting.ReminderOn)
            {
                reminderOn.IsToggled = true;
                timer.IsEnabled = true;
            }
            else
            {
                timer.IsEnabled = false;
            }

            if (!string.IsNullOrEmpty(notificationSetting.ReminderTime))
            {
                // The stored time is read as "hours:minutes", so "07:30" gives 7 h 30 min, and any
                // seconds part is ignored.
                string[] time = notificationSetting.ReminderTime.Split(':');
                timer.Time = new TimeSpan(int.Parse(time[0]), int.Parse(time[1]), 0);
            }

            // When DailyReminders is null, the label shows "Set Time"; otherwise it shows the time
            // of day, such as "08:15:00".
            reminderTxt.Text = notificationSetting.DailyReminders?.TimeOfDay.ToString() ?? "Set Time";
        }

        private void ReminderTxt_Tapped(object sender, EventArgs e)
        {
            stack.IsVisible = true;
        }
        

        private async void SaveBtn_OnClicked(object sender, EventArgs e)
        {
            if (!App.IsConnected())
            {
                await DisplayAlert("Error", "Connection failed", "OK");
                return;
            }
            UserDialogs.Instance.ShowLoading("updating reminder settings, please wait...",MaskType.Clear);
            await Task.Delay(1000);
            // The offset is taken for the current moment, so UTC+5:30 sends 5.5, and the value can
            // change with daylight saving.
            var timeOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
            var offset = timeOffset.TotalHours;
            // TimeSpan formats as "hh:mm:ss", so 7:30 is sent as "07:30:00".
            var time = timer.Time.ToString();
            var response = await Utils.UpdateReminder(new UpdateReminder
            {
                ClientId = App.CurrentUser.UserId,
                IsEnabled = reminderOn.IsToggled,
                TimeString = time,
                Offset = offset
            });
            UserDialogs.Instance.HideLoading();
            if (response.Error)
            {
                await DisplayAlert("Error", response.Message, "OK");
            }
            else
            {
                await DisplayAlert("Success!", "Settings updated", "OK");
                // On success, a fresh settings home page is pushed modally.
                await Navigation.PushModalAsync(new NavigationPage(new SettingsHome()));
            }
        }

        /// <summary>
        /// This applies the same toggle-to-picker rule that InitPage uses.
        /// </summary>
        private void reminderOn_Toggled(object sender, ToggledEventArgs e)
        {
            if (reminderOn.IsToggled)
            {
                timer.IsEnabled = true;
            }
            else
            {
                timer.IsEnabled = false;
            }
        }
    }
}
