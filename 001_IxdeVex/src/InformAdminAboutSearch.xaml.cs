/*
 * Lets the current user submit a score title, optionally tagged with a genre and a composer, as a
 * request to the service. The constructor fills in the title and starts loading both picker lists
 * without waiting for them. The send handler checks the title, builds the request from the current
 * user and the picker choices, and posts it behind a loading overlay. It then either shows an
 * error or closes the modal page.
 */
using Acr.UserDialogs;
using Syncfusion.SfDataGrid.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformAdminAboutSearch : ContentPage
    {
        public InformAdminAboutSearch (string searchKey = null)
		{
			InitializeComponent ();

            if (!string.IsNullOrEmpty(searchKey))
            {
                TitleTxt.Text = searchKey;
            }

            // InitPage is async void, so the page appears before the pickers have items. Both
            // lists arrive only after both fetches finish.
            InitPage();
        }

        private async void InitPage()
        {
            if (!App.IsConnected())
            {
                await DisplayAlert("No connection", "No internet connection", "OK");
                // With no connection the pickers stay empty. Sending still works and just leaves
                // out genre and composer.
                return;
            }

            this.Composers = await Utils.GetComposers();
            this.Genres = await Utils.GetGenreList();


            composerPicker.ItemsSource = this.Composers.ToList();
            genrePicker.ItemsSource = this.Genres.ToList();
        }

        
        public List<NameValuePair> Composers { get; set; }

        public List<NameValuePair> Genres { get; set; }

        private async void SendBtn_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(TitleTxt.Text))
            {
                await DisplayAlert("Error", "Please enter title of score", "OK");
                Utils.IndicateFieldError(TitleTxt);
                return;
            }


            var model = new NotFoundSearchRequestModel
            {
                ClientId = App.CurrentUser.UserId,
                ClientName = App.CurrentUser.Fname,
                Id = Guid.NewGuid(),
                RequestDate = DateTime.Now,
                TitleOfScore = TitleTxt.Text,
            };

            // An index of -1 means nothing was picked, so GenreId keeps its default.
            if (genrePicker.SelectedIndex != -1)
            {
                model.GenreId = (genrePicker.SelectedItem as NameValuePair).Id;
            }

            if (composerPicker.SelectedIndex != -1)
            {
                model.ComposerId = (composerPicker.SelectedItem as NameValuePair).Id;
            }


            UserDialogs.Instance.ShowLoading("sending request, please wait...", MaskType.Gradient);
            // This fixed delay keeps the overlay up for at least two seconds before the request
            // starts.
            await Task.Delay(2000);

            var result = await Utils.AddNotFoundSearchQuery(model);
            UserDialogs.Instance.HideLoading();
            if (result.Error)
            {
                await DisplayAlert("Error", "Operation failed, please check your internet connection and try again", "OK");
            }
            else
            {
                await DisplayAlert("Success!", "Your query has been recieved by our team. They will get back to you soon", "OK");
                // Only success closes the page, so after a failure the entered values stay for a
                // retry.
                await Navigation.PopModalAsync();
            }
        }
    }
}
