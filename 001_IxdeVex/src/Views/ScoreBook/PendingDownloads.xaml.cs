/*
 * Shows the current user's pending gift scores and lets them be downloaded into the score book.
 * The list is loaded asynchronously after construction and can be filtered by title. Rows are
 * marked through each item's IsOn flag, either singly or all at once. "Download all" passes the
 * whole list to DownloadToScoreBook in a modal. "Download selected" first sends the unmarked items
 * to Utils.RejectPendingListItems and clears App.HasPendingPurchases, then opens the same modal
 * with only the marked items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Syncfusion.XForms.Buttons;

namespace IxdeVex.Views.ScoreBook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingDownloads : ContentPage
    {
        /// <summary>
        /// The row currently highlighted by ViewCell_Tapped, kept so its background can be cleared
        /// when another row is tapped.
        /// </summary>
        ViewCell lastCell;
        public List<PendingGiftScores> PendingPurchases { get; set; }
        public PendingDownloads()
        {
            InitializeComponent();
            BindingContext = this;
            // Starts empty so handlers that run before InitPage finishes see an empty list rather
            // than null.
            PendingPurchases = new List<PendingGiftScores>();
            InitPage();
        }


        /// <summary>
        /// Runs from the constructor without being awaited, so the page appears before the data
        /// arrives. It replaces PendingPurchases with the fetched list, which every handler then
        /// reads.
        /// </summary>
        private async void InitPage()
        {
            PendingPurchases = await Utils.GetPendingPurchases(App.CurrentUser.UserId);
            list.ItemsSource = PendingPurchases;
        }

        private void searchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(searchTxt.Text))
                {
                    // Case-insensitive substring match on trimmed text. For example, a search for
                    // " bach" matches a title of "Bach Prelude". The filter always runs over the
                    // full PendingPurchases, not over the previous result.
                    var filtered = PendingPurchases.Where(x => x.ScoreTitle.Trim().ToLower().Contains(searchTxt.Text.Trim().ToLower())).ToList();
                    // Clearing the source before assigning makes the ListView drop the old items
                    // before showing the new set.
                    list.ItemsSource = null;
                    list.ItemsSource = filtered;
                }
                else
                {
                    list.ItemsSource = null;
                    list.ItemsSource = PendingPurchases;
                }
                BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void downloadAllBtn_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new NavigationPage(
               new DownloadToScoreBook(PendingPurchases)));
        }

        /// <summary>
        /// Marks or unmarks every loaded item, including rows hidden by the search filter. An
        /// indeterminate (null) state leaves all flags unchanged.
        /// </summary>
        private void selectAllCheck_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (selectAllCheck.IsChecked.HasValue)
            {
                if (selectAllCheck.IsChecked.Value)
                {
                    foreach (var item in PendingPurchases)
                    {
                        item.IsOn = true;
                    }
                }
            }
            if (selectAllCheck.IsChecked.HasValue)
            {
                if (!selectAllCheck.IsChecked.Value)
                {
                    foreach (var item in PendingPurchases)
                    {
                        item.IsOn = false;
                    }
                }
            }
        }

        private void SfRadioButton_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (e.IsChecked.HasValue)
            {
                if (e.IsChecked.Value)
                {
                    // The radio button's BindingContext is the row's PendingGiftScores item, so
                    // its checked state is copied into that item's IsOn.
                    var s = (Syncfusion.XForms.Buttons.SfRadioButton)sender;
                    var score = (PendingGiftScores)s.BindingContext;
                    score.IsOn = true;
                }
            }
            if (e.IsChecked.HasValue)
            {
                if (!e.IsChecked.Value)
                {
                    var s = (Syncfusion.XForms.Buttons.SfRadioButton)sender;
                    var score = (PendingGiftScores)s.BindingContext;
                    score.IsOn = false;
                }
            }

        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (lastCell != null)
                lastCell.View.BackgroundColor = Color.Transparent;
            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                // Highlights only rows whose View is set; lastCell then moves to this row.
                viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                lastCell = viewCell;
            }
        }

        private async void downloadSelected_Clicked(object sender, EventArgs e)
        {
            // Selection is read from the full list, so marked rows hidden by the filter are still
            // included.
            var selected = PendingPurchases.Where(x => x.IsOn).ToList();
            if (!selected.Any())
            {
                await DisplayAlert("No selections", "No score selected", "OK");
                return;
            }
            // Only the "Yes, Proceed" choice continues. Cancel or dismissal ends the method
            // without changes.
            var action = await DisplayActionSheet("Download selected scores only?", "Cancel", null, "Yes, Proceed");
            if (action != null)
            {
                if (action != "Cancel")
                {
                    {
                        switch (action)
                        {
                            case "Yes, Proceed":
                                UserDialogs.Instance.ShowLoading("Please wait...", MaskType.None);
                                // Every item not marked is rejected before navigating. The loading
                                // overlay stays up until that call completes.
                                var unselected = PendingPurchases.Where(x => x.IsOn == false).ToList();
                                if (unselected.Any())
                                {
                                    List<string> rejectedIds = new List<string>();
                                    foreach (var item in unselected)
                                    {
                                        rejectedIds.Add(item.Id);
                                    }
                                    await Utils.RejectPendingListItems(rejectedIds);
                                }
                                UserDialogs.Instance.HideLoading();
                                // Cleared here, after the rejection has been sent and before the
                                // download page opens.
                                App.HasPendingPurchases = false;
                                await Navigation.PushModalAsync(new NavigationPage(
                                    new DownloadToScoreBook(selected)));
                                break;

                        }
                    }
                }
            }
        }

        private void list_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Reads the ListView's SelectedItem, then flips that item's IsOn flag, the same flag
            // the radio buttons and select-all set.
            var score = list.SelectedItem as PendingGiftScores;
            if (score.IsOn)
            {
                score.IsOn = false;
            }
            else
            {
                score.IsOn = true;
            }
        }
    }
}
