/*
 * Lets the user pick an MP3 vocal file and upload it to replace the audio of one score. The
 * constructor loads the score in the background, and the picker handler keeps the chosen file open
 * as a stream. The picker also records its name and path. The upload button checks that a file was
 * picked and that a connection exists, then calls PostIntegrationForData. That method posts the
 * user id, score id and stream as a multipart form and parses the JSON reply. The picked stream,
 * path and name text box are shared between the picker and the upload, so a file must be picked
 * before uploading.
 */
using Acr.UserDialogs;

using Newtonsoft.Json;


using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.ManageMyScores {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewAudio : ContentPage {
        /// <summary>
        /// Null until GetScore completes in InitPage; the upload reads Score.ScoreId from it.
        /// </summary>
        public ScoreModel Score { get; set; }
        public Guid ScoreId { get; set; }

        #region human voice file properties
        /// <summary>
        /// Stays open between picking and uploading; each new pick disposes the previous stream
        /// first.
        /// </summary>
        public System.IO.Stream HumanVoiceStream { get; set; }

        /// <summary>
        /// Only the file name part of this path is sent, as the multipart file name.
        /// </summary>
        public string File2FullPath { get; set; }
        /// audio file details ###################################################################################
        #endregion
        public NewAudio(Guid scoreId) {
            InitializeComponent();
            ScoreId = scoreId;
            InitPage();
        }
        /// <summary>
        /// Runs as async void so the constructor can start it without waiting; the title label is
        /// set once the score arrives.
        /// </summary>
        private async void InitPage() {
            Score = await Utils.GetScore(ScoreId);
            this.scoreTitle.Text = Score.Title;
        }

        //upload,   finally upload all files and their data selected by the user
        private async void UploadBtn_Clicked(object sender, EventArgs e) {
            // The name box doubles as the picked-file flag, because the picker clears it when a
            // file is rejected.
            if (string.IsNullOrEmpty(selectedFileNameTxt2.Text)) {
                await this.DisplayAlert("Error", "No file found", "OK");
                Utils.IndicateFieldError(selectedFileNameTxt2);
                return;
            }
            if (!App.IsConnected()) {
                await DisplayAlert("Error", "No connection to server", "OK");
                return;
            }
            UserDialogs.Instance.ShowLoading("uploading audio file, please wait...", MaskType.Black);
            await Task.Delay(2000);

            //call api replacescoreaudio
            var response = await PostIntegrationForData();

            // Null means an exception was already shown to the user and the loading dialog hidden
            // inside PostIntegrationForData.
            if (response == null) {
                return;
            }

            // Server errors arrive as an ApiResponse with Error set, and its message is shown
            // unchanged.
            if (response.Error) {
                UserDialogs.Instance.HideLoading();
                await this.DisplayAlert("Info", response.Message, "OK");
                return;
            }

            await this.DisplayAlert("Info", "file upload successful", "OK");
            await Navigation.PushModalAsync(new AudioHome(Score.ScoreId));
        }

        /// <summary>
        /// Returns the deserialized reply, or null after any exception, hiding the loading dialog
        /// on both paths.
        /// </summary>
        private async Task<ApiResponse> PostIntegrationForData() {
            try {
                if (!App.IsConnected()) {
                    await this.DisplayAlert("Error", "No connection to server", "OK");
                }

                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var url = string.Format(App.ApiUrl + "/api/App/ReplaceScoreAudio");

                using HttpClient client = new HttpClient();
                // A new client is made on each call, so BaseAddress is always null here and this
                // block always runs.
                if (client.BaseAddress == null) //initialise client
                {
                    client.BaseAddress = new Uri(App.ApiUrl);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", App.AuthHash);
                }

                // Gives long audio uploads up to ten minutes before the client cancels the
                // request.
                client.Timeout = TimeSpan.FromMinutes(10);

                MultipartFormDataContent formData = new MultipartFormDataContent();
                formData.Add(new StringContent(App.CurrentUser.UserId.ToString()), "ClientId");
                formData.Add(new StringContent(Score.ScoreId.ToString()), "ScoreId");
                

                if (!string.IsNullOrEmpty(selectedFileNameTxt2.Text)) {
                    // Rewinds the stream because an earlier post would have left it at its end, so
                    // a retry would send nothing.
                    HumanVoiceStream.Position = 0;
                    formData.Add(new StreamContent(HumanVoiceStream), "FileName", System.IO.Path.GetFileName(this.File2FullPath));
                }

                HttpResponseMessage response = await client.PostAsync(url, formData);
                UserDialogs.Instance.HideLoading();
                // The body is parsed as JSON whatever the status code; a body that is not JSON
                // throws and lands in the catch.
                using (var content = response.Content) {
                    return JsonConvert.DeserializeObject<ApiResponse>(content.ReadAsStringAsync().Result);
                }
            } catch (Exception ex) {
                UserDialogs.Instance.HideLoading();
                await this.DisplayAlert("Error", ex.Message, "OK");
                return null;
            }
        }


        //vocalist voice
        private async void selectHumanvoiceBtn_Clicked(object sender, EventArgs e) {
            try {
                var result = await FilePicker.PickAsync(new PickOptions {
                    PickerTitle = "Select File"
                });
                if (result != null) {
                    HumanVoiceStream?.Dispose();
                    HumanVoiceStream = await result.OpenReadAsync();
                    var FileName = result.FileName;
                    // For example, "Song.MP3" gives ".mp3" and passes, while "take.wav" fails and
                    // clears the name box, blocking upload.
                    if (System.IO.Path.GetExtension(FileName).ToLower().Trim().Contains("mp3") == false) {
                        await this.DisplayAlert("Error, Invalid file format", "Human voice file must be in MP3 format", "OK");
                        this.selectedFileNameTxt2.Text = string.Empty;
                        return;
                    }else {
                        this.selectedFileNameTxt2.Text = FileName;
                        this.File2FullPath = result.FullPath;
                    }
            }
        } catch (Exception ex) {
                // Any picker or stream-opening failure is shown as an alert.
                await this.DisplayAlert("Error", ex.Message, "OK");
            return;
        }
    }
}
}
