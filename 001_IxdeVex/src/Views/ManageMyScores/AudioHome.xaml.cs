/*
 * Shows one score's audio state and lets the user play, replace or remove its human recording. The
 * constructor starts InitPage, which loads the score and sets the button text and player
 * visibility from whether the score names a recording. The first play builds the media source from
 * App.ApiUrl and the recording name and caches it in humanSource. Upload and delete both stop the
 * player and clear IsPlaying first, and a successful delete reloads the page through InitPage.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxdeVex.Views.Partials;

using Acr.UserDialogs;

namespace IxdeVex.Views.ManageMyScores
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AudioHome : ContentPage
    {
        /// <summary>
        /// Null until the first play, which caches the source here so later plays reuse it.
        /// </summary>
        public MediaSource humanSource;

        public Guid ScoreId { get; set; }
        public ScoreModel Score { get; set; }
        public bool IsPlaying { get; set; }

        public AudioHome(Guid scoreId)
        {
            InitializeComponent();
            this.ScoreId = scoreId;
            this.IsPlaying = false;
            // InitPage is async void, so the constructor returns before Score is loaded, and Score
            // stays null until the awaited fetch completes.
            InitPage();
        }

        private async void InitPage()
        {
            this.Score = await Utils.GetScore(this.ScoreId);
            this.scoreTitle.Text = this.Score.Title;

            // A null or empty recording name counts as having no recording.
            if(!String.IsNullOrEmpty(this.Score.HumanRecording))
            {
                newUploadBtn.Text = "Replace audio file";
                playBtn.IsVisible = true;
                player.IsVisible = true;
            }
            else {
                newUploadBtn.Text = "Upload new audio file";
                playBtn.IsVisible = false;
                player.IsVisible = false;
                deleteBtn.IsVisible = false;
            }
        }

        async void newUploadBtn_Clicked(object sender, System.EventArgs e)
        {
            player.Stop();
            IsPlaying = false;
            await Navigation.PushModalAsync(new NavigationPage(new NewAudio(this.Score.ScoreId)));
        }

        async void playBtn_Clicked(object sender, System.EventArgs e)
        {
            try {
                // A tap while already playing does nothing. Both the flag and the player state
                // must agree, so a finished or stopped player lets playback start again.
                if(IsPlaying && player.CurrentState == MediaElementState.Playing)
                    return;
                
                if(!String.IsNullOrEmpty(this.Score.HumanRecording))
                {
                    if (this.humanSource == null)
                    {
                        UserDialogs.Instance.ShowLoading("media loading, please wait");
                        await Task.Delay(2000);
                        // The address is App.ApiUrl followed by "Images/" and the recording name
                        // as the last path segment.
                        this.humanSource = MediaSource.FromUri(new Uri($"{App.ApiUrl}Images/{this.Score.HumanRecording}"));
                        UserDialogs.Instance.HideLoading();
                    }

                    player.Source = this.humanSource;
                    player.Play();
                    IsPlaying = true;
                    UserDialogs.Instance.HideLoading();
                }
                else {
                    await this.DisplayAlert("Info", "Score does not have any human recording sound file", "OK");
                }
            }
            catch(Exception) {
                await this.DisplayAlert("Error", "Please try again later", "OK");
            }
        }

        async void deleteBtn_Clicked(object sender, System.EventArgs e)
        {
            string action = await this.DisplayActionSheet("Remove audio from score? ", "Cancel", null, "Yes, remove", "No");
            // "Cancel" and "No" leave everything as is. Any other result also matches no case and
            // changes nothing.
            switch (action)
            {
                case "Cancel":
                case "No":
                    break;
                
                case "Yes, remove":
                    player.Stop();
                    IsPlaying = false;
                    UserDialogs.Instance.ShowLoading("sending request, please wait...", MaskType.Black);
                    var resp = await Utils.DeleteScoreAudio(this.Score.ScoreId);
                    UserDialogs.Instance.HideLoading();
                    // On error the player stays stopped and the page is not reloaded.
                    if(resp.Error)
                    {
                        await this.DisplayAlert("Error", "Please try again later", "OK");
                        return;
                    }

                    await this.DisplayAlert("Success!", "Audio file removed from score", "OK");
                    // Re-reads the score so the buttons match its new state. The call is not
                    // awaited.
                    InitPage();
                    break;
            }
        }

        void player_MediaFailed(object sender, EventArgs e)
        {
        }
    }
}
