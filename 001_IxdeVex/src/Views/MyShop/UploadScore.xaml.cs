/*
 * Lets a user pick a score file and an optional MP3 voice file, fill in a title, a description and
 * four lookup choices, and post everything as one multipart request. The constructor starts
 * InitPage, which loads the lookup lists and the accepted formats from Utils and binds them to the
 * pickers. The two pick handlers keep the opened streams and full paths in properties. They also
 * set the label text that later marks which files are present. UploadBtn_Clicked runs
 * ValidateData, then calls PostIntegrationForData, which builds the form from those properties and
 * controls. It returns the parsed ApiResponse, or null after showing an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Syncfusion.XForms.Border;
using Newtonsoft.Json;

namespace IxdeVex.Views.MyShop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadScore : ContentPage
    {
        /// <summary>
        /// Each list feeds one picker, and the chosen item's Id is the value sent to the server.
        /// </summary>
        public List<NameValuePair> GenreList { get; set; }
        public List<NameValuePair> DifficultyList { get; set; }
        public List<NameValuePair> ThemeList { get; set; }
        public List<NameValuePair> PriceList { get; set; }
        /// <summary>
        /// Holds the accepted score file types and stays null until InitPage finishes; only the
        /// Name text is matched against a picked extension.
        /// </summary>
        public List<NameValuePair> Formats { get; set; }
        /// <summary>
        /// The streams stay open after picking so they can be sent later, and picking again
        /// disposes the old one first.
        /// </summary>
        public Stream HumanVoiceStream { get; set; }
        public Stream ScoreStream { get; set; }
        /// <summary>
        /// File1FullPath and File2FullPath supply only the file names given to the multipart parts.
        /// </summary>
        public string File1FullPath { get; set; }
        public string File2FullPath { get; set; }

        /// <summary>
        /// The four lists start empty so they are not null while InitPage is still waiting on its
        /// loads.
        /// </summary>
        public UploadScore()
        {
            InitializeComponent();

            GenreList = new List<NameValuePair>();
            DifficultyList = new List<NameValuePair>();
            ThemeList = new List<NameValuePair>();
            PriceList = new List<NameValuePair>();

            InitPage();
        }

        /// <summary>
        /// Runs as async void from the constructor, so the constructor returns before the loads
        /// finish. The five loads run one after another, and the pickers are bound only after all
        /// of them succeed.
        /// </summary>
        public async void InitPage()
        {
            GenreList = await Utils.GetGenreList();
            DifficultyList = await Utils.GetDifficultyLevel();
            ThemeList = await Utils.GetThemes();
            PriceList = await Utils.GetPrices();
            Formats = await Utils.GetFormats();
            stylePicker.ItemsSource = GenreList;
            difficultyPicker.ItemsSource = DifficultyList;
            themePicker.ItemsSource = ThemeList;
            pricePicker.ItemsSource = PriceList;
        }

        private async void btnSelectPic_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Only a title is given and no file type filter, so the extension is checked below
                // instead.
                var result = await FilePicker.PickAsync(new PickOptions()
                {
                    PickerTitle = "Select Score File"
                });

                if (result == null)
                    return;

                // The previous stream is disposed before being replaced, even if the new file is
                // then rejected.
                ScoreStream?.Dispose();
                ScoreStream = await result.OpenReadAsync();

                var selectedFileName = result.FileName;
                // For example, "Song.PDF" gives ".pdf", which passes when some format name
                // contains that text.
                var fileExt = Path.GetExtension(selectedFileName).ToLower().Trim();
                if (!Formats.Any(x => x.Name.Contains(fileExt)))
                {
                    // The error message lists every accepted format name, one per line.
                    var message = "Accepted file types";
                    foreach (var format in Formats)
                    {
                        message += "\n"+format.Name;
                    }

                    await DisplayAlert("Error, Invalid file format", message, "OK");
                    // Clearing the label makes ValidateData reject the form, because it checks
                    // this text rather than the stream.
                    selectedFileNameTxt.Text = string.Empty;
                }
                else
                {
                    selectedFileNameTxt.Text = selectedFileName;
                    File1FullPath = result.FullPath;
                }
            }
            catch (Exception ex)
            {

                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async void UploadBtn_Clicked(object sender, EventArgs e)
        {
            // The steps run in order: validation, then connectivity, then the request. Each
            // failing step shows its own alert and stops.
            if (ValidateData())
            {
                if (!App.IsConnected())
                {
                    await DisplayAlert("Error", "No connection to server", "OK");
                    return;
                }


                // The overlay is hidden on the error paths, but on success it is left in place for
                // the navigation that follows.
                UserDialogs.Instance.ShowLoading("Posting score, please wait...", MaskType.Clear);

                // Keeps the overlay visible for two seconds before the request starts.
                await Task.Delay(2000);
                var response = await PostIntegrationForData();

                // Null means PostIntegrationForData has already hidden the overlay and shown the
                // exception message.
                if (response == null)
                    return;

                // A server-side failure arrives as Error set in the parsed body, and its Message
                // is shown to the user.
                if (response.Error)
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Info", response.Message, "OK");
                }
                else
                {
                    await Navigation.PushModalAsync(new ScoreUploaded());
                }
            }
        }

        private async Task<ApiResponse> PostIntegrationForData()
        {
            try
            {
                if (!App.IsConnected())
                {
                    await DisplayAlert("Error", "No connection to server", "OK");
                }

                // The second assignment replaces the first, so requests go out with TLS 1.2 alone.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;


                var url = string.Format(App.ApiUrl + "/api/App/UploadScore");

                // A new client is created for each upload and disposed when the method returns.
                using var _httpClient = new HttpClient();
                // A freshly created client has no base address, so this block runs on every call;
                // the post below uses the absolute url either way.
                if (_httpClient.BaseAddress == null)
                {
                    _httpClient.BaseAddress = new Uri(App.ApiUrl);
                    _httpClient.DefaultRequestHeaders.Accept.Clear();
                    _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));
                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", App.AuthHash);
                }
                // The ten-minute timeout gives large score files time to finish uploading.
                _httpClient.Timeout = TimeSpan.FromMinutes(10);

                var content = new MultipartFormDataContent();
                content.Add(new StringContent(App.CurrentUser.UserId.ToString()), "ClientId");
                // These casts rely on ValidateData having confirmed that each picker has a
                // selection.
                content.Add(new StringContent((stylePicker.SelectedItem as NameValuePair).Id.ToString()), "Style");
                content.Add(new StringContent((difficultyPicker.SelectedItem as NameValuePair).Id.ToString()), "Difficulty");
                content.Add(new StringContent((themePicker.SelectedItem as NameValuePair).Id.ToString()), "Theme");
                content.Add(new StringContent((pricePicker.SelectedItem as NameValuePair).Id.ToString()), "Price");
                content.Add(new StringContent(aboutTxt.Text), "About");
                content.Add(new StringContent(scoreTitle.Text), "Title");
                // Rewinds the stream so the whole file is sent again, for example after an earlier
                // attempt that got an error response.
                ScoreStream.Position = 0;
                content.Add(new StreamContent(ScoreStream), "FileName", Path.GetFileName(File1FullPath));

                //upload human sound file
                if (!string.IsNullOrEmpty(selectedFileNameTxt2.Text))
                {
                    // The voice file is optional, and its presence is judged by the label text,
                    // which is set only after an MP3 was accepted.
                    HumanVoiceStream.Position = 0;
                    content.Add(new StreamContent(HumanVoiceStream), "FileName2", Path.GetFileName(File2FullPath));
                }

                var response = await _httpClient.PostAsync(url, content);
                using (var httpContent = response.Content)
                {
                    // The body is expected to be JSON in the ApiResponse shape; a parse failure
                    // lands in the catch below.
                    return JsonConvert.DeserializeObject<ApiResponse>(httpContent.ReadAsStringAsync().Result);
                }

            }
            catch (Exception ex)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", ex.Message, "OK");
                // Returning null tells UploadBtn_Clicked that the error has already been reported.
                return null;
            }

        }

        /// <summary>
        /// Checks the fields in a fixed order and reports only the first problem, marking that
        /// control through Utils.IndicateFieldError. The alert is not awaited, so the method
        /// returns false at once.
        /// </summary>
        private bool ValidateData()
        {
            try
            {
                var result = false;

                if (string.IsNullOrEmpty(scoreTitle.Text))
                {
                    DisplayAlert("Error", "Missing score title", "OK");
                    Utils.IndicateFieldError(scoreTitle);
                }

                else if (string.IsNullOrEmpty(selectedFileNameTxt.Text))
                {
                    // This label holds a name only when a file of an accepted format was picked.
                    DisplayAlert("Error", "No score file found", "OK");
                    Utils.IndicateFieldError(selectedFileNameTxt);
                }

                else if (stylePicker.SelectedIndex == -1)
                {
                    DisplayAlert("Error", "choose style", "OK");
                    Utils.IndicateFieldError(stylePicker);
                }

                else if (difficultyPicker.SelectedIndex == -1)
                {
                    DisplayAlert("Error", "choose difficulty level", "OK");
                    Utils.IndicateFieldError(difficultyPicker);
                }

                else if (themePicker.SelectedIndex == -1)
                {
                    DisplayAlert("Error", "choose theme", "OK");
                    Utils.IndicateFieldError(themePicker);
                }

                else if (pricePicker.SelectedIndex == -1)
                {
                    DisplayAlert("Error", "choose price", "OK");
                    Utils.IndicateFieldError(pricePicker);
                }

                else if (string.IsNullOrEmpty(aboutTxt.Text))
                {
                    DisplayAlert("Error", "provide brief information about the score", "OK");
                    Utils.IndicateFieldError(aboutTxt);
                }
                else
                    result = true;

                return result;
            }
            catch (Exception ex)
            {
                // Any exception thrown during the checks counts as invalid input.
                DisplayAlert("Error", ex.Message, "OK");
                return false;
            }
        }

        private async void SelectHumanvoiceBtn_OnClicked(object sender, EventArgs e)
        {
            try
            {
                var result = await FilePicker.PickAsync(new PickOptions()
                {
                    PickerTitle = "Select File"
                });

                if (result != null)
                {
                    HumanVoiceStream?.Dispose();
                    HumanVoiceStream = await result.OpenReadAsync();
                    var selectedFileName = result.FileName;

                    var fileExt = Path.GetExtension(selectedFileName).ToLower().Trim();

                    // Any extension that contains "mp3" is accepted, such as ".mp3".
                    if (!fileExt.Contains("mp3"))
                    {
                        await DisplayAlert("Error, Invalid file format", "Human voice file must be in MP3 format", "OK");
                        // Clearing the label leaves the voice file out of the upload, although the
                        // newly opened stream stays assigned.
                        selectedFileNameTxt2.Text = string.Empty;
                    }
                    else
                    {
                        selectedFileNameTxt2.Text = selectedFileName;
                        File2FullPath = result.FullPath;
                    }
                }
            }
            catch (Exception ex)
            {

                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
    }
}
