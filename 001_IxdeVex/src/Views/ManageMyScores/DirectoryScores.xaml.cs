/*
 * Lists one genre's scores, filters them by title as the user types, highlights the tapped row and
 * sends per-score image taps to audio, edit or delete flows. The constructor copies the given list
 * into an observable collection that stays the unfiltered source, and search swaps the grid's item
 * source between a filtered list and that collection. Each action handler reads the score from the
 * tapped image's binding context and checks suspension and pending-request flags before opening a
 * modal page or, for delete, calling the server. One field remembers the highlighted cell, so one
 * row at a time keeps the highlight.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxdeVex.Views.Partials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.ManageMyScores
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectoryScores : ContentPage
    {
        /// <summary>
        /// Last highlighted cell, so its colour can be cleared on the next tap; null until the
        /// first tap.
        /// </summary>
        ViewCell lastCell;

        /// <summary>
        /// Full, unfiltered set; search never removes items from it, so clearing the search box
        /// brings every score back.
        /// </summary>
        public ObservableCollection<ScoreModel> Scores { get; set; }
        public TabListItem Genre { get; set; }
        public DirectoryScores(List<ScoreModel> _scores, TabListItem genre)
        {
            InitializeComponent();

            Genre = genre;
            title.Text = genre.Title;
            Scores = new ObservableCollection<ScoreModel>();

            // Items are copied one by one, so later changes to the caller's list don't reach the
            // grid.
            foreach (var item in _scores)
            {
                Scores.Add(item);
            }
            scoresGrid.ItemsSource = Scores;

            this.BindingContext = this;
        }

        private void searchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // An empty box shows the whole collection again; whitespace-only text is not
                // empty, but trims to "", which every title contains, so it also shows all scores.
                if (!string.IsNullOrEmpty(searchTxt.Text))
                {
                    // Case-insensitive substring match on trimmed title and trimmed query, e.g.
                    // query " piano " matches title "Grand Piano"; a score with a null Title
                    // throws here and ends in the error alert.
                    var filteredItems = Scores.Where(x => x.Title.Trim().ToLower().Contains(searchTxt.Text.Trim().ToLower())).ToList();

                    scoresGrid.ItemsSource = null;
                    scoresGrid.ItemsSource = filteredItems;

                }
                else
                {
                    scoresGrid.ItemsSource = null;
                    scoresGrid.ItemsSource = Scores;
                }
                this.BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void scoresGrid_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            // reset color for last cell that was selected
            if (lastCell != null)
            {
                // Resets the previous row before colouring the new one; tapping the same row again
                // simply recolours it.
                lastCell.View.BackgroundColor = Color.Transparent;
            }

            // Change color for this cell
            var _cell = ((ViewCell)sender);
            // Only cells with a view are coloured and remembered; otherwise lastCell still points
            // at the earlier cell, which has already been reset.
            if (_cell.View != null)
            {
                _cell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                lastCell = _cell;
            }
        }

        public async void AudioTapped(object sender, EventArgs e)
        {
            // The row's score is the tapped image's binding context; anything else gives null and
            // the handler returns silently.
            var selectedScore = (sender as Image).BindingContext as ScoreModel;
            if (selectedScore == null)
            {
                return;
            }

            // Only suspension blocks audio; pending edit or delete flags don't.
            if (selectedScore.IsSuspended)
            {
                await DisplayAlert("Score Suspended", "This score is currently suspended pending investigation by ElnoVik. Our team will call you soon", "OK");
                return;
            }
            await Navigation.PushModalAsync(new NavigationPage(new AudioHome(selectedScore.ScoreId)));

        }
        private async void EditTapped(object sender, EventArgs e)
        {
            var selectedScore = (sender as Image).BindingContext as ScoreModel;
            if (selectedScore == null)
            {
                return;
            }

            // Suspension is checked before the pending edit, so a suspended score with a pending
            // edit shows the suspension message.
            if (selectedScore.IsSuspended)
            {
                await DisplayAlert("Score Suspended", "This score is currently suspended pending investigation by ElnoVik. Our team will call you soon", "OK");
                return;
            }
            if (selectedScore.PendingEdit)
            {
                await DisplayAlert("Info", "There is already an edit request on this score. Our team will call you soon", "OK");
                return;
            }
            await Navigation.PushModalAsync(new NavigationPage(new EditScore(selectedScore)));
        }
        private async void DeleteTapped(object sender, EventArgs e)
        {
            try
            {
                var selectedScore = (sender as Image).BindingContext as ScoreModel;
                if (selectedScore == null)
                {
                    return;
                }
                // Here the order is reversed: a pending delete is reported before suspension.
                if (selectedScore.PendingDelete)
                {
                    await DisplayAlert("Info", "There is already a delete request on this score. Our team will call you soon", "OK");
                    return;
                }
                if (selectedScore.IsSuspended)
                {
                    await DisplayAlert("Score Suspended", "This score is currently suspended pending investigation by ElnoVik. Our team will call you soon", "OK");
                    return;
                }

                // The sheet returns the chosen button text, "Cancel" for the cancel button, or
                // null when dismissed; only "Yes, delete" submits.
                var answer = await this.DisplayActionSheet($"Delete score from store? {selectedScore.Title}", "Cancel", null, "Yes, delete", "No");
                if (answer != null && answer != "Cancel")
                {
                    // submit deletion request
                    if (answer == "Yes, delete")
                    {
                        Acr.UserDialogs.UserDialogs.Instance.ShowLoading("submitting delete request", Acr.UserDialogs.MaskType.Black);
                        // Sends the score id and current user id; the response's Error flag and
                        // Message decide which alert follows.
                        var response = await Utils.DeleteScore(selectedScore.ScoreId, App.CurrentUser.UserId);
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                        if (response.Error)
                            await DisplayAlert("Error!", response.Message, "OK");
                        else
                        {
                            await DisplayAlert("Success!", $"Your delete request on the score titled '{selectedScore.Title}' has been submitted to our team. ElnoVik will get in touch with you soon", "OK");
                            await Navigation.PushModalAsync(new NavigationPage(new Home()));
                        }
                    }
                    else if (answer == "No")
                    {
                        return;
                    }

                }
            }
            catch (Exception)
            {
                // Hides the loading overlay in case the failure came during the request, so it
                // isn't left on screen.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error!", "Error encountered. Please check your internet connection and try again", "OK");
            }
        }
    }
}
