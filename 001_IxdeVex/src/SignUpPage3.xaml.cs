/*
 * Third sign-up step that adds a music level, a genre and an optional composer to the SignUpModel
 * handed in, then opens SignupConfirm with it. The constructor binds the page to itself, keeps the
 * model and starts InitPage, which fills the three pickers from Utils lookups only when a
 * connection exists. The complete button checks connectivity again and then runs Validate, and
 * only on success copies each chosen item's Id and Name into NewUser.
 */
using IxdeVex.Views.ErrorAndEmpty;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPage3 : ContentPage
    {
        public SignUpModel NewUser { get; set; }
        public List<NameValuePair> MusicLevels { get; set; }
        public List<NameValuePair> Composers { get; set; }
        public List<NameValuePair> Genres { get; set; }
        public SignUpPage3(SignUpModel model)
        {

            InitializeComponent();
            this.BindingContext = this;
            NewUser = model;
            // InitPage is async void and is not awaited, so the constructor returns before the
            // lists load; offline, the pickers stay empty after the alert.
            InitPage();
        }
        private async void InitPage()
        {
            if (!App.IsConnected())
            {
                await DisplayAlert("No connection", "No internet connection", "OK");
                return;
            }
            MusicLevels = await Utils.GetMusicLevels();
            Composers = await Utils.GetComposers();
            Genres = await Utils.GetGenreList();
            levelPicker.ItemsSource = MusicLevels.ToList();
            composerPicker.ItemsSource = Composers.ToList();
            genrePicker.ItemsSource = Genres.ToList();
        }

        async void completeBtn_Clicked(object sender, EventArgs e)
        {
            if (!App.IsConnected())
            {
                await Navigation.PushModalAsync(new NoInternetConnectionPage());
                return;
            }
            if (Validate())
            {
                // Validate has already required level and genre, so these two selections are
                // non-null here.
                NewUser.MusicLevel = (levelPicker.SelectedItem as NameValuePair).Id;
                NewUser.GenreId = (genrePicker.SelectedItem as NameValuePair).Id;
                NewUser.MusicLevelName = (levelPicker.SelectedItem as NameValuePair).Name;
                NewUser.GenreName = (genrePicker.SelectedItem as NameValuePair).Name;

                // Composer is optional; with nothing chosen, NewUser keeps whatever ComposerId and
                // ComposerName it already held.
                if (composerPicker.SelectedItem != null)
                {
                    NewUser.ComposerId = (composerPicker.SelectedItem as NameValuePair).Id;
                    NewUser.ComposerName = (composerPicker.SelectedItem as NameValuePair).Name;
                }
                await Navigation.PushModalAsync(new SignupConfirm(NewUser)); 
            }
        }
        private bool Validate()
        {
            try
            {
                // The checks run in order, so with neither picker set only the level picker is
                // flagged.
                if (levelPicker.SelectedItem == null)
                {
                    // The alert is not awaited, so Validate returns false while it is still
                    // showing.
                    DisplayAlert("Error", "Please indicate your level in music ", "OK");
                    Utils.IndicateFieldError(levelPicker);
                    return false;
                }else if (genrePicker.SelectedItem == null)
                {
                    DisplayAlert("Error", "Please  your favorite style or genre ", "OK");
                    Utils.IndicateFieldError(genrePicker);
                    return false;
                }
                return true;

            }
            catch (Exception e)
            {
                DisplayAlert("Error", e.Message, "OK");
                return false;
            }
        }
    }
}
