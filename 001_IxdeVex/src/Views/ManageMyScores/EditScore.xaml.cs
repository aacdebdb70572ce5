/*
 * Shows an existing score's details in editable fields and sends the user's changes as a new edit
 * request. The constructor stores the score, makes the page its own binding context and starts
 * InitPage. InitPage loads the genre, difficulty, theme and price options through Utils, binds
 * them to the pickers, preselects the entries whose Id matches the score, then fills the text
 * fields. When the update button is clicked, the handler runs ValidateData, checks connectivity,
 * builds an EditScoreModel from the current field values and submits it with Utils.EditScore. On
 * success it opens Home modally.
 */
using Acr.UserDialogs;
using IxdeVex.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.ManageMyScores
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditScore : ContentPage
    {
        /// <summary>
        /// The record being edited. Its ids pick the initial picker entries, and its ScoreId ties
        /// the edit request to it.
        /// </summary>
        public ScoreModel Score { get; set; }
        /// <summary>
        /// This list and the next three hold picker options. InitPage replaces them with the lists
        /// Utils returns.
        /// </summary>
        public List<NameValuePair> GenreList { get; set; }
        public List<NameValuePair> DifficultyList { get; set; }
        public List<NameValuePair> ThemeList { get; set; }
        public List<NameValuePair> PriceList { get; set; }

        public EditScore(ScoreModel score)
        {
            InitializeComponent();
            // Binding to the page itself lets XAML reach the properties above.
            BindingContext = this;
            Score = score;
            title.Text = "Edit score | " + Score.Title;
            // Empty lists keep these properties non-null until InitPage's loads finish.
            GenreList = new List<NameValuePair>();
            DifficultyList = new List<NameValuePair>();
            ThemeList = new List<NameValuePair>();
            PriceList = new List<NameValuePair>();
            // InitPage is async void and is not awaited, so the constructor returns while the
            // option lists are still loading.
            InitPage();
        }

        private async void InitPage()
        {
            UserDialogs.Instance.ShowLoading("loading...", MaskType.Black);
            await Task.Delay(2000);
            GenreList = await Utils.GetGenreList();
            DifficultyList = await Utils.GetDifficultyLevel();
            ThemeList = await Utils.GetThemes();
            PriceList = await Utils.GetPrices();
            stylePicker.ItemsSource = GenreList;
            difficultyPicker.ItemsSource = DifficultyList;
            themePicker.ItemsSource = ThemeList;
            pricePicker.ItemsSource = PriceList;
            // FirstOrDefault yields null when no option's Id matches the score. The picker then
            // has no selection, and ValidateData will ask the user to choose one.
            stylePicker.SelectedItem = GenreList.FirstOrDefault(x => x.Id == Score.GenreId);
            difficultyPicker.SelectedItem = DifficultyList.FirstOrDefault(x => x.Id == Score.DifficultyLevel);
            themePicker.SelectedItem = ThemeList.FirstOrDefault(x => x.Id == Score.ThemeId);
            pricePicker.SelectedItem = PriceList.FirstOrDefault(x => x.Id == Score.PriceId);
            aboutTxt.Text = Score.About;
            scoreTitle.Text = Score.Title;
            UserDialogs.Instance.HideLoading();
        }

        async void updateBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (ValidateData())
                {
                    // Connectivity is checked before the loading overlay is shown, so this early
                    // return needs no HideLoading.
                    if (!App.IsConnected())
                    {
                        await DisplayAlert("Error", "No connection to server", "OK");
                        return;
                    }
                    UserDialogs.Instance.ShowLoading("submitting edit request...", MaskType.Black);
                    await Task.Delay(2000);

                    // Each submission gets a fresh Guid and starts unapproved, with no approval
                    // date or reject comment. The picker casts rely on ValidateData having
                    // confirmed every picker has a selection.
                    var request = new EditScoreModel
                    {
                        Id = Guid.NewGuid(),
                        About = aboutTxt.Text,
                        ApprovalDate = null,
                        ClientId = App.CurrentUser.UserId,
                        CreatedDate = DateTime.Now,
                        DifficultyLevelId = (difficultyPicker.SelectedItem as NameValuePair).Id,
                        IsApproved = false,
                        PriceId = (pricePicker.SelectedItem as NameValuePair).Id,
                        ScoreId = Score.ScoreId,
                        StyleId = (stylePicker.SelectedItem as NameValuePair).Id,
                        ThemeId = (themePicker.SelectedItem as NameValuePair).Id,
                        Title = scoreTitle.Text,
                        RejectComment = null,
                        Mp3 = null
                    };

                    var res = await Utils.EditScore(request);

                    // The overlay is hidden before either outcome's alert so it does not cover the
                    // dialog.
                    UserDialogs.Instance.HideLoading();

                    // The service reports failure through Error and explains it in Message, which
                    // is shown to the user.
                    if (res.Error)
                    {
                        await DisplayAlert("Error", res.Message, "OK");
                        return;
                    }

                    await DisplayAlert("Success!", $"Your edit request on the score titled '{Score.Title}' has been submitted to our team. ElnoVik will get in touch with you soon", "OK");
                    await Navigation.PushModalAsync(new NavigationPage(new Home()));
                }
            }
            catch(Exception ex)
            {
                // Any exception during submission clears the overlay and shows its message instead
                // of escaping the async void handler.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error!", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Checks the fields top to bottom and stops at the first failure, which it alerts and
        /// marks with Utils.IndicateFieldError. It returns true only if every check passes. The
        /// alerts are not awaited, so the method returns without waiting for the dialog.
        /// </summary>
        private bool ValidateData()
        {
            try
            {
                bool isSuccess = false;
                if (string.IsNullOrEmpty(scoreTitle.Text))
                {
                    DisplayAlert("Error", "Missing score title", "OK");
                    Utils.IndicateFieldError(scoreTitle);
                    return isSuccess;
                }

                // A SelectedIndex of -1 means the picker has no selection.
                if (stylePicker.SelectedIndex == -1)
                {
                    DisplayAlert("Error", "choose style", "OK");
                    Utils.IndicateFieldError(stylePicker);
                    return isSuccess;
                }

                if (difficultyPicker.SelectedIndex == -1)
                {
                    DisplayAlert("Error", "choose difficulty level", "OK");
                    Utils.IndicateFieldError(difficultyPicker);
                    return isSuccess;
                }

                if (themePicker.SelectedIndex == -1)
                {
                    DisplayAlert("Error", "choose theme", "OK");
                    Utils.IndicateFieldError(themePicker);
                    return isSuccess;
                }

                if (pricePicker.SelectedIndex == -1)
                {
                    DisplayAlert("Error", "choose price", "OK");
                    Utils.IndicateFieldError(pricePicker);
                    return isSuccess;
                }

                // IsNullOrEmpty lets text made only of whitespace pass.
                if (string.IsNullOrEmpty(aboutTxt.Text))
                {
                    DisplayAlert("Error", "provide brief information about the score", "OK");
                    Utils.IndicateFieldError(aboutTxt);
                    return isSuccess;
                }

                isSuccess = true;
                return isSuccess;
            }
            catch(Exception ex)
            {
                // An unexpected exception is shown to the user and counts as a validation failure.
                DisplayAlert("Error", ex.Message, "OK");
                return false;
            }

        }
    }
}
