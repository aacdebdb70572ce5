/*
 * Lets the signed-in user apply for the store service by picking a gallery photo, entering phone,
 * WhatsApp and optional email, then submitting. The picked file lives in a field that both
 * validation and the upload read, so a photo must be picked before sending. Sending validates,
 * checks connectivity, shows a loading overlay, posts a multipart form, then either shows the
 * server's message or refreshes the shop-request state and opens the bottom navigation page.
 */
using System;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxdeVex.Views.ErrorAndEmpty;
using IxdeVex.Views.BottomNav;
using Acr.UserDialogs;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.IO;


namespace IxdeVex.Views.MyShop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyMe : ContentPage
    {
        /// <summary>
        /// Null until a pick completes; shared by the preview, ValidateData and the upload, each
        /// opening its own stream from it.
        /// </summary>
        MediaFile _mediaFile;

        public VerifyMe()
        {
            InitializeComponent();
            // XAML bindings on this page resolve against the current user object.
            BindingContext = App.CurrentUser;
        }


        async void btnSelectPic_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Initialize must run before the support check and the pick.
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert("Error", "This is not support on your device.", "OK");
                    return;
                }
                //selecting photo from gallery
                _mediaFile = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 92
                });

                // The lambda reads the field each time the image loads, so the preview follows
                // whatever file the field holds at that moment.
                imageView.Source = ImageSource.FromStream(() =>
                {
                    return _mediaFile.GetStream();
                });
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }


        async void SendDetailsBtn_Clicked(object sender, EventArgs e)
        {
            // ValidateData shows its own alert, so a false result simply ends the handler.
            if (ValidateData())
            {
                //check for internet first
                if (!App.IsConnected())
                {
                    await Navigation.PushModalAsync(new NoInternetConnectionPage());
                    return;
                }

                UserDialogs.Instance.ShowLoading("Sending request, please wait...", MaskType.Clear);
                // A fixed two-second wait is added before every request, on top of the upload
                // time.
                await Task.Delay(2000);

                //send data to api server via integration
                ApiResponse response = await PostIntegrationForData(_mediaFile);

                // Null means PostIntegrationForData already opened the no-internet page or showed
                // an exception alert, so only the overlay needs hiding.
                if (response == null)
                {
                    UserDialogs.Instance.HideLoading();
                    return;
                }

                //hide loading indicator
                if (response.Error)
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Info", response.Message, "OK");
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Info", $"Hello {App.CurrentUser.Fname}, your request to use the Store Service has been sent to our platform administrators. We will take a maximum of seven days to review your application.Thank you", "OK");


                    //retrieve user service info again to update UI
                    App.ClientShopRequest = await Utils.GetClientShopServiceRequest(App.CurrentUser.UserId);

                    //go to feed
                    await Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));
                }
            }
        }


        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, giving one alert per call;
        /// the alerts are not awaited, so the method returns before the user dismisses them.
        /// </summary>
        bool ValidateData()
        {
            var result = false;
            if (string.IsNullOrEmpty(ActivePhoneTxt.Text))
            {
                DisplayAlert("Error", "Missing active phone number", "OK");
                Utils.IndicateFieldError(ActivePhoneTxt);
            }
            else if (string.IsNullOrEmpty(ActiveWhatsappTxt.Text))
            {
                DisplayAlert("Error", "Missing active whatsapp number", "OK");
                Utils.IndicateFieldError(ActiveWhatsappTxt);
            }
            else if (_mediaFile?.GetStream() is not Stream photo)
            {
                // Reached when no photo has been picked or its stream could not be opened.
                DisplayAlert("Error", "No image found", "OK");
            } 
            else
            {
                // The stream opened for the check is only a probe and is released here; the upload
                // opens a fresh one.
                photo.Dispose();
                result = true;
            }
            return result;
        }

        async Task<ApiResponse> PostIntegrationForData(MediaFile mediaFile)
        {
            ApiResponse apiResponse = null;
            try
            {
                if (!App.IsConnected())
                {
                    await Navigation.PushModalAsync(new NoInternetConnectionPage());
                    return null;
                }

                // The second assignment overwrites the first, so the process ends up allowing TLS
                // 1.2 only.
                System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;


                var url = $"{App.ApiUrl}/api/App/RequestShopService";
                using var client = new HttpClient();
                // A newly created HttpClient has no BaseAddress, so this block runs on every call;
                // the request below uses an absolute URL anyway.
                if (client.BaseAddress == null)
                {
                    client.BaseAddress = new Uri(App.ApiUrl);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", App.AuthHash);
                }
                // Allows up to ten minutes for the upload and response.
                client.Timeout = TimeSpan.FromMinutes(10);
                using var multiContent = new MultipartFormDataContent();
                // Phone and WhatsApp are known non-empty from validation; email falls back to an
                // empty string.
                multiContent.Add(new StringContent(ActivePhoneTxt.Text), "Phone");
                multiContent.Add(new StringContent(ActiveEmail.Text ?? ""), "Email");
                multiContent.Add(new StringContent(ActiveWhatsappTxt.Text), "Whatspp");
                multiContent.Add(new StringContent(App.CurrentUser.UserId.ToString()), "ClientId");
                // The photo is sent as a file part named by the file name from its local path.
                multiContent.Add(new StreamContent(mediaFile.GetStream()), "FileName", Path.GetFileName(mediaFile.Path));
                var response = await client.PostAsync(url, multiContent);

                using (response.Content)
                {
                    // The body is parsed whatever the HTTP status; an empty body deserializes to
                    // null, which the caller treats like a failed request.
                    apiResponse = JsonConvert.DeserializeObject<ApiResponse>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                // Any network, timeout or parse exception is shown to the user and null is
                // returned.
                await DisplayAlert("Error", ex.Message, "OK");
            }
            return apiResponse;
        }

    }
}
