/*
 * Shows the current user's transcription requests in a list, filters them by title as the user
 * types, highlights the tapped row and opens a request's result file in the browser. The
 * constructor starts an async load that replaces the empty list and binds it to the grid. The
 * search handler always filters that full stored list, so the list must not be overwritten with
 * filtered results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.MyShop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TranscriptionRequests : ContentPage
    {
        public List<ClientTransriptionModel> Transcriptions { get; set; }
        ViewCell lastCell;
        public TranscriptionRequests()
        {
            InitializeComponent();
            Transcriptions = new List<ClientTransriptionModel>();
            // InitPage is async void and not awaited, so the constructor returns before the data
            // arrives and the grid starts empty.
            InitPage();
        }
        async void InitPage()
        {
            Transcriptions = await Utils.GetTranscriptionRequests(App.CurrentUser.UserId);
           
            if (!Transcriptions.Any())
            {
                // With no requests there is nothing to search, so the search box is hidden.
                searchTxt.IsVisible = false;
            }
            scoresGrid.ItemsSource = Transcriptions;
        }
        void searchTxt_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(searchTxt.Text))
                {
                    // The match ignores case and surrounding spaces, so typing " Bach" matches the
                    // title "bach suite".
                    List<ClientTransriptionModel> searchedTranscriptions = Transcriptions.Where(x => x.Title.Trim().ToLower().Contains(searchTxt.Text.Trim().ToLower())).ToList();
                    scoresGrid.ItemsSource = null;
                    scoresGrid.ItemsSource = searchedTranscriptions;
                }
                else
                {
                    // Empty search text restores the full unfiltered list.
                    scoresGrid.ItemsSource = null;
                    scoresGrid.ItemsSource = Transcriptions;
                }
                this.BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }
        void ViewCell_Tapped(object sender, EventArgs e)
        {
            // Resetting the previous cell first keeps at most one row highlighted.
            if (lastCell != null)
                lastCell.View.BackgroundColor = Color.Transparent;
            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                lastCell = viewCell;
            }
        }
        async void DownloadFileGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                var request = (sender as Image).BindingContext as ClientTransriptionModel;
                // The URL is ApiUrl + "Images/" + ResultFile, and any exception from opening it is
                // caught and ignored.
                await Browser.OpenAsync(App.ApiUrl + "Images/" + request.ResultFile, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
            }
        }
    }
}
