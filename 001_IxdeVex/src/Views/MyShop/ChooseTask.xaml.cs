/*
 * Shows a menu page of four shop tasks and opens the page that matches the row the user picks. The
 * constructor fills Tabs through InitPage before handing the list to tasklistView, so the rows
 * appear only when the connection check passes. Selection is routed on each item's Order value.
 * Order 4 is gated behind a PIN that is checked by a remote call and then stored in
 * App.TempPINCode. A separate tap handler remembers the last tapped ViewCell so that only the most
 * recently tapped row stays highlighted.
 */
using IxdeVex.Views.ManageMyScores;
using IxdeVex.Views.MyShop.Settlements;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.MyShop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChooseTask : ContentPage
    {
        /// <summary>
        /// The selection handler matches on the Order values 1 to 4 of these items, so changing an
        /// Order changes which page a row opens.
        /// </summary>
        public List<TabListItem> Tabs { get; set; }
        /// <summary>
        /// Holds the row that last received the highlight color. It stays null until the first tap
        /// on a cell that has a view.
        /// </summary>
        private ViewCell lastCell;

        public ChooseTask()
        {
            InitializeComponent();
            BindingContext = this;
            Tabs = new List<TabListItem>();
            // When connected, InitPage reaches no await, so all four items are added before the
            // next line runs. A plain List raises no change events, so items added after
            // ItemsSource is set would not show. When offline, the list stays empty and only the
            // alert appears.
            InitPage();
            tasklistView.ItemsSource = Tabs;
        }

        private async void InitPage()
        {
            if (!App.IsConnected())
            {
                await DisplayAlert("No connection", "Connection to server failed", "OK");
                return;
            }
            Tabs.Add(new TabListItem()
            {
                Title = "Transcribe my songs",
                Details = "Transcribe your original songs from one format to another.(formats include audio, voice, staff, solfa,lyrics, etc)",
                Order = 1
            });

            Tabs.Add(new TabListItem()
            {
                Title = "Upload and Sell my scores",
                Details = "Upload your staff xml music scores and sell your music on the app to start earning",
                Order = 2
            });

            Tabs.Add(new TabListItem()
            {
                Title = "Manage my scores",
                Details = "Organize, manage, edit delete scores information, prices,etc(Approval will be needed from ElnoVik)",
                Order = 3
            });

            Tabs.Add(new TabListItem()
            {
                Title = "Payments and Purchase History",
                Details = "Receive payments here. Check your music purchase history and summary. This is a secured area",
                Order = 4
            });
        }

        private async void tasklistView_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            // Reads SelectedItem rather than the event argument, and does nothing when no item is
            // selected.
            if (tasklistView.SelectedItem != null)
            {

                TabListItem selectedTask = tasklistView.SelectedItem as TabListItem;

                // An Order outside 1 to 4 matches no branch, so the tap opens nothing.
                if (selectedTask.Order == 1) //Transcribe
                {
                    await Navigation.PushModalAsync(new TranscribeHome());
                }

                if (selectedTask.Order == 2) // Upload and sell
                {
                    await Navigation.PushModalAsync(new UploadScore());
                }

                if (selectedTask.Order == 3) // Manage my scores
                {
                    await Navigation.PushModalAsync(new NavigationPage(new Views.ManageMyScores.Home()));
                }

                if (selectedTask.Order == 4) // Payments and Purchase
                {
                    // The prompt uses a numeric keyboard and accepts at most 10 characters. A
                    // cancelled or empty entry skips all the steps below.
                    string pin = await DisplayPromptAsync("Restricted Area", null, "Authenticate", null, "Enter your PIN", maxLength: 10, Keyboard.Numeric);

                    if (!string.IsNullOrEmpty(pin))
                    {

                        if (!App.IsConnected())
                        {
                            await DisplayAlert("Error", "Internet connetion required", "OK");
                            return;
                        }

                        Acr.UserDialogs.UserDialogs.Instance.ShowLoading("validating PIN, please wait...", Acr.UserDialogs.MaskType.Clear);
                        // Keeps the loading overlay up for one second before the validation call
                        // starts.
                        await System.Threading.Tasks.Task.Delay(1000);

                        ApiResponse resp = await Utils.ValidatePin(App.CurrentUser.UserId, pin);

                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                        // On failure the message from the response is shown, and the PIN is
                        // neither stored nor used.
                        if (resp.Error)
                        {
                            await DisplayAlert("Authentication Failed", resp.Message, "OK");
                            return;
                        }
                        else
                        {
                            //authenticated.....proceed
                            App.TempPINCode = pin;
                            // The PIN is saved to App.TempPINCode only after validation succeeds,
                            // and that happens before the dashboard is pushed.
                            await Navigation.PushModalAsync(new NavigationPage(new SettlementDashboard()));
                        }

                    }
                }

            }
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            //restore previously colored row to transparent
            if (lastCell != null)
                lastCell.View.BackgroundColor = Color.Transparent;
            // The sender is cast directly, so this handler works only when it is attached to
            // ViewCell rows.
            var viewCell = (ViewCell)sender;
            // A cell without a view is neither highlighted nor remembered. By then the previous
            // row's color has already been reset, yet lastCell still points to that row.
            if (viewCell.View != null)
            {
                viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                lastCell = viewCell;
            }
        }
    }
}
