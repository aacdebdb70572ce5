/*
 * Collects a hard-copy order for a score. On construction it fills the title from the optional
 * argument, then loads composer and genre lists into two pickers, skipping the load when offline.
 * The send handler validates the title and copy count, then builds a request from the current user
 * and any picked genre or composer. It sends the request through Utils behind a loading mask,
 * reports the outcome, and closes the modal page on success.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetHardCopies : ContentPage
    {
        public List<NameValuePair> Composers { get; set; }
        public List<NameValuePair> Genres { get; set; }
        public GetHardCopies(string title = null)
        {
            InitializeComponent();
            if (!string.IsNullOrEmpty(title))
            {
                TitleTxt.Text = title;
            }
            // InitPage is async void and not awaited, so the constructor returns before the
            // pickers have their ItemsSource.
            InitPage();
        }

        private async void InitPage()
        {
            // When offline, Composers and Genres stay null and both pickers stay empty for the
            // life of the page.
            if (!App.IsConnected())
            {
                await DisplayAlert("No connection", "No internet connection", "OK");
                return;
            }
            Composers = await Utils.GetComposers();
            Genres = await Utils.GetGenreList();
            composerPicker.ItemsSource = Composers.ToList();
            genrePicker.ItemsSource = Genres.ToList();
        }

        private async void SendBtn_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(TitleTxt.Text))
            {
                await DisplayAlert("Error", "Please enter title of score", "OK");
                Utils.IndicateFieldError(TitleTxt);
                return;
            }
            if (string.IsNullOrEmpty(copies.Text))
            {
                await DisplayAlert("Error", "Please enter number of copies", "OK");
                Utils.IndicateFieldError(copies);
                return;
            }
            // TryParse rejects non-numeric text and values outside the int range, while "0" or
            // "-5" parse but fail the positive check.
            if (!int.TryParse(copies.Text, out int numberOfCopies) || numberOfCopies <= 0)
            {
                await DisplayAlert("Error", "Invalid value for copies", "OK");
                Utils.IndicateFieldError(copies);
                return;
            }
            var model = new HardCopyRequestModel
            {
                ClientId = App.CurrentUser.UserId,
                Id = Guid.NewGuid(),
                NumberOfCopies = numberOfCopies,
                TitleOfScore = TitleTxt.Text,
                ClientName = App.CurrentUser.Fname
            };

            // An index of -1 means nothing was picked, so the id keeps its default value in the
            // request.
            if (genrePicker.SelectedIndex != -1)
            {
                model.GenreId = (genrePicker.SelectedItem as NameValuePair).Id;
            }
            if (composerPicker.SelectedIndex != -1)
            {
                model.ComposerId = (composerPicker.SelectedItem as NameValuePair).Id;
            }
            UserDialogs.Instance.ShowLoading("sending request, please wait...", MaskType.Black);
            // The two-second pause comes before the request, so the mask stays up at least that
            // long.
            await Task.Delay(2000);
            var response = await Utils.HardCopyRequest(model);
            UserDialogs.Instance.HideLoading();
            if (response.Error)
            {
                await DisplayAlert("Error", "Operation failed, please check your internet connection and try again", "OK");
            }
            else
            {
                await DisplayAlert("Success!", "Your order has been submitted to our team. They will get back to you soon", "OK");
                // Closing uses the modal stack, so this page must have been pushed modally.
                await Navigation.PopModalAsync();
            }
        }
    }
}
