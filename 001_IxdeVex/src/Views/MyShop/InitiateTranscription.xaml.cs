/*
 * Lets a user pick a file, enter a title and choose a transcription type, then uploads all three
 * as a multipart request to the API. The constructor sets itself as the binding context and starts
 * loading the type list into the picker. The file picker keeps the chosen file open in
 * ScoreStream, and the upload later rewinds that stream and sends it. UploadBtn_Clicked validates
 * the form, shows a loader and calls PostIntegrationForData. That method returns the deserialised
 * ApiResponse, or null after it has already hidden the loader and shown an alert, so the caller
 * only has to act on a non-null result.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using IxdeVex.Controls;
using Syncfusion.XForms.ComboBox;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.MyShop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitiateTranscription : ContentPage
    {
        public Stream ScoreStream { get; set; }
        public string File1FullPath { get; set; }
        public List<NameValuePair> TransTypes { get; set; }
        public InitiateTranscription()
        {
            InitializeComponent();
            TransTypes = new List<NameValuePair>();
            BindingContext = this;
            // InitPage is async void and is not awaited, so the picker stays empty until the types
            // arrive, and an exception thrown by GetTranscriptionTypes is not caught here.
            InitPage();
        }
        private async void InitPage()
        {
            TransTypes = await Utils.GetTranscriptionTypes();
            transPicker.ItemsSource = TransTypes;
        }
        private async void btnSelectPic_Clicked(object sender, EventArgs e)
        {
            try
            {
                var result = await FilePicker.PickAsync(new PickOptions
                {
                    PickerTitle = "Select File"
                });
                
                if (result != null)
                {
                    // Disposes the previously picked file's stream before replacing it, so picking
                    // again does not leave the earlier file open; the new stream stays open for
                    // the upload.
                    ScoreStream?.Dispose();
                    ScoreStream = await result.OpenReadAsync();
                }
                else
                {
                    // A cancelled pick leaves the earlier selection and stream unchanged.
                    return;
                }
                string fileName = result.FileName;      // Extract the file 1
                var extension = Path.GetExtension(fileName).ToLower().Trim();     // Extract the file 1 extension

                // This label text also acts as the "file chosen" check in UploadBtn_Clicked.
                selectedFileNameTxt.Text = fileName;
                File1FullPath = result.FullPath;
                
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
        private async void UploadBtn_Clicked(object sender, EventArgs e)
        {
            // Checks run in order (title, file, type, connection), and only the first failure is
            // reported and has its field marked.
            if (string.IsNullOrEmpty(scoreTitle.Text))
            {
                await DisplayAlert("Error", "Missing title or description", "OK");
                Utils.IndicateFieldError(scoreTitle);
                return;
            }
            if (string.IsNullOrEmpty(selectedFileNameTxt.Text))
            {
                await DisplayAlert("Error", "No file found. Please upload the file to transcribe", "OK");
                Utils.IndicateFieldError(selectedFileNameTxt);
                return;
            }
            if (transPicker.SelectedItem == null)
            {
                await DisplayAlert("Error", "Please choose transcription type", "OK");
                Utils.IndicateFieldError(transPicker);
                return;
            }
            if (!App.IsConnected())
            {
                await DisplayAlert("Error", "No connection to server", "OK");
                return;
            }
            UserDialogs.Instance.ShowLoading("submitting transcription request, please wait...", MaskType.Black);
            await Task.Delay(2000);
            var response = await PostIntegrationForData();
            UserDialogs.Instance.HideLoading();
            // Null means PostIntegrationForData has already hidden the loader and shown the error,
            // so nothing more is done here.
            if (response == null)
            {
                return;
            }
            // Error is set by the server in the response body; its Message is shown and the user
            // stays on the page to retry.
            if (response.Error)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Info", response.Message, "OK");
            }
            else
            {
                await DisplayAlert("Success!", "Your request has been sent to the team at ElnoVik.", "OK");
                await Navigation.PushModalAsync(new NavigationPage(new TranscriptionRequests()));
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
                // After this statement and the next one, the process-wide setting is TLS 1.2 only,
                // because the second assignment replaces the combined flags.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 |
                                                        SecurityProtocolType.Tls12;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                string url;
                url = string.Format(App.ApiUrl + "/api/App/InitiateTranscription");

                using HttpClient client = new HttpClient();
                if (client.BaseAddress == null)
                {
                    client.BaseAddress = new Uri(App.ApiUrl);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", App.AuthHash);
                }

                // Allows ten minutes for the whole upload and response; if that is exceeded, the
                // cancellation exception lands in the catch below.
                client.Timeout = TimeSpan.FromMinutes(10);
                var multiPartContent = new MultipartFormDataContent();
                // The form field names (ClientId, Title, TransciptionTypeId, FileName) are the
                // keys the server receives, spelled exactly as written here.
                multiPartContent.Add(new StringContent(App.CurrentUser.UserId.ToString()), "ClientId");
                multiPartContent.Add(new StringContent(scoreTitle.Text), "Title");
                multiPartContent.Add(new StringContent((transPicker.SelectedItem as NameValuePair).Id.ToString()), "TransciptionTypeId");
                // Rewinds to byte 0 so the whole file is sent even if an earlier post attempt on
                // this page already read the stream.
                ScoreStream.Position = 0;
                multiPartContent.Add(new StreamContent(ScoreStream), "FileName", Path.GetFileName(File1FullPath));


                var response = await client.PostAsync(url, multiPartContent);
                // The body is read whatever the HTTP status is; a failure is seen only through
                // ApiResponse.Error, and a body that is not valid JSON throws into the catch.
                using (response.Content)
                {
                    var json = response.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<ApiResponse>(json);
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", ex.Message, "OK");
                return null;
            }
        }
    }
}
