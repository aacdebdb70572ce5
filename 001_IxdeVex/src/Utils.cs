/*
 * Wraps the app's backend REST API and a few outside services in static helpers, next to pricing
 * math, UI tweaks, file cleanup and permission prompts. Most API members call Init so the shared
 * _client has its base address and headers, append an "/api/App/..." route with query values, GET
 * or POST JSON, deserialize the body with Newtonsoft.Json, sometimes fill display fields, and turn
 * any exception into a fallback value. Several members read or write static App state such as
 * CurrentUser, SubscriptionTypes, IsGhanaUser and ScoreUSDPrice, so results depend on which
 * loaders ran first. Genres are also cached in SQLite through _connection for offline use.
 */
using Acr.UserDialogs;
using Plugin.DeviceInfo;
using Plugin.LocalNotifications;
using Plugin.XamarinFileEncryptorDecryptor;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxdeVex
{
    /// <summary>
    /// Holds no instance state; the three static fields below are shared by every call in the
    /// process, so whatever Init puts in _client's default headers goes out with every backend
    /// request made through it.
    /// </summary>
    public static class Utils
    {


        /// <summary>
        /// One client reused by the backend calls; Init fills its BaseAddress and default headers
        /// on first use. The two download helpers, the PayStack lookup and SendSMS create their own
        /// clients instead.
        /// </summary>
        static readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// Copied from App.ApiUrl when the class initializes, so Init keeps using that value even
        /// if App.ApiUrl changes later; the download and image-URL code reads App.ApiUrl directly
        /// instead.
        /// </summary>
        static readonly string ApiUrl = App.ApiUrl;
        /// <summary>
        /// Resolved through DependencyService inside the static initializer, so the platform's
        /// ISQLiteDb implementation must be registered before Utils is first touched. Only
        /// GetGenreList uses this connection.
        /// </summary>
        static SQLiteAsyncConnection _connection = DependencyService.Get<ISQLiteDb>().GetConnection();

        /// <summary>
        /// Runs its body only while BaseAddress is null, so the many calls from API methods are
        /// cheap and the Accept and Authorization headers are not added twice. HttpClient also
        /// refuses property changes once it has sent a request, which this guard keeps from
        /// happening.
        /// </summary>
        public static void Init()
        {
            if (_client.BaseAddress == null)
            {
                _client.BaseAddress = new Uri(ApiUrl);
                _client.DefaultRequestHeaders.Accept.Clear();
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // App.AuthHash is sent verbatim as the Basic credential, so it must already be the
                // encoded value the server expects.
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", App.AuthHash);
            }

        }
        /// <summary>
        /// Tells whether a score offers anything beyond its notation: true as soon as Solfa or
        /// HumanAudio is non-empty or Lyrics is non-null. Lyrics is tested only for null, so an
        /// empty but non-null value still counts as present.
        /// </summary>
        public static bool ScoreHasOtherFormats(ScoreModel score)
        {
            if (string.IsNullOrEmpty(score.Solfa) && score.Lyrics == null && string.IsNullOrEmpty(score.HumanAudio))
            {
                return false;
            }
            return true;

        }
        public static string GetDeviceId()
        {
            return CrossDeviceInfo.Current.Id;
        }
        /// <summary>
        /// Rounds to two places through the "N2" string before scaling, e.g. 12.345 formats as
        /// "12.35", parses back as 12.35 and returns 1235. Both steps use the current culture, so a
        /// grouped value such as "1,234.50" round-trips to 1234.50 and gives 123450.
        /// </summary>
        public static decimal ConvertGhsToPesewas(decimal ghsAmt)
        {
            decimal ghscAmt = decimal.Parse(ghsAmt.ToString("N2"));
            return ghscAmt * 100m;
        }

        /// <summary>
        /// Queries the PayStack charge endpoint directly with a client made for this call, so the
        /// Bearer key never reaches _client's defaults. Any exception, including a body that does
        /// not fit PayStackResponse, returns null.
        /// </summary>
        public static async Task<PayStackResponse> GetPayStackMomoResponse(string transactionReference)
        {
            try
            {
                using (HttpClient payClient = new HttpClient())
                {
                    // A freshly created client has no BaseAddress, so this block runs on every
                    // call.
                    if (payClient.BaseAddress == null)
                    {
                        payClient.DefaultRequestHeaders.Accept.Clear();
                        payClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        payClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", App.PayStackSecretKey);
                    }

                    // The status code is not checked: whatever body PayStack returns, error
                    // responses included, is handed to the deserializer.
                    HttpResponseMessage httpResponse = await payClient.GetAsync(App.PayStackBaseUrl + "charge/" + transactionReference);
                    var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                    var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<PayStackResponse>(jsonString);
                    return resp;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a placeholder address from a random number and the username; Next's upper bound
        /// is exclusive, so the prefix runs from 10000 to 99998, e.g. "ama" may become "48213ama"
        /// followed by the fixed domain. Nothing checks that two calls give different results.
        /// </summary>
        public static string GenerateRandomEmail(string username)
        {
            Random random = new Random();
            Int32 numRnd = random.Next(10000, 99999);
            return numRnd.ToString() + username + "@customer.com";
        }

        /// <summary>
        /// Returns the discount amount, not the discounted price: subscriber type 1 gets zero, any
        /// other type takes its Discount percentage from App.SubscriptionTypes and applies it to
        /// scorePrice without rounding. App.SubscriptionTypes must already be loaded by
        /// GetSubscriberTypes and contain the id; otherwise FirstOrDefault yields null and reading
        /// Discount throws straight to the caller, since there is no catch here.
        /// </summary>
        public static decimal ComputeScoreDiscount(decimal scorePrice, SignUpModel user)
        {
            if (user.SubscriberTypeId == 1)
            {
                return decimal.Zero;
            }
            var perc = App.SubscriptionTypes.FirstOrDefault(x => x.Id == user.SubscriberTypeId).Discount;
            return (perc / 100) * scorePrice;
        }
        /// <summary>
        /// Same lookup as ComputeScoreDiscount, keyed by a raw type id and rounded to two places.
        /// Math.Round without a mode rounds halves to even, so a raw amount of 0.125 becomes 0.12
        /// while 0.135 becomes 0.14.
        /// </summary>
        public static decimal ComputeDiscountOnPrice(decimal scorePrice, int subScuberTypeId)
        {
            if (subScuberTypeId == 1)
            {
                return 0.00M;
            }
            var perc = App.SubscriptionTypes.FirstOrDefault(x => x.Id == subScuberTypeId).Discount;
            return Math.Round((perc / 100) * scorePrice, 2);
        }


        /// <summary>
        /// Fetches a media file from the server's Images folder as a stream, given a name relative
        /// to that folder. Unlike DownloadPdfStream it does not check connectivity first; any
        /// exception yields null.
        /// </summary>
        public static async Task<Stream> DownloadSoundFile(string URL)
        {

            try
            {
                // App.ApiUrl is joined straight to "Images/", so this path relies on it ending
                // with a slash.
                URL = App.ApiUrl + "Images/" + URL;
                HttpClient httpClient = new HttpClient();
                HttpResponseMessage httpResponse = await httpClient.GetAsync(URL);
                // A 302 is followed by hand, once, to the Location header; any other status,
                // errors included, falls through and its body is returned as the stream.
                if (httpResponse.StatusCode == System.Net.HttpStatusCode.Found)
                {
                    HttpResponseMessage httpResponse2 = await httpClient.GetAsync(httpResponse.Headers.Location.AbsoluteUri);
                    return await httpResponse2.Content.ReadAsStreamAsync();
                }
                else
                {
                    return await httpResponse.Content.ReadAsStreamAsync();
                }
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Asks the server to delete a score through a GET with scoreId and clientId in the query.
        /// Offline returns an error response at once; an exception returns Error with the
        /// exception's own message, where most siblings report a fixed "Connection error".
        /// </summary>
        public static async Task<ApiResponse> DeleteScore(Guid scoreId, Guid clientId)
        {
            try
            {
                if (!App.IsConnected())
                {
                    return new ApiResponse() { Error = true, Message = "Connection error" };
                }

                Init();
                // Guids print in the default hyphenated form; clientId is converted implicitly by
                // string concatenation, which gives the same text as ToString().
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/DeleteScore?scoreId=" + scoreId.ToString() + "&clientId=" + clientId);
                // The body is deserialized whatever the status code; a body that is not
                // ApiResponse JSON makes the deserializer throw and lands in the catch.
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return result;
            }
            catch (Exception ex)
            {
                return new ApiResponse()
                {
                    Error = true,
                    Message = ex.Message
                };
            }

        }
        /// <summary>
        /// Removes one member from a group by id pair. Offline and every exception, parse failures
        /// included, report the same "Connection error" text, so callers cannot tell them apart.
        /// </summary>
        public static async Task<ApiResponse> RemoveMemberFromGroup(Guid groupId, Guid memberId)
        {
            try
            {
                if (!App.IsConnected())
                {
                    return new ApiResponse() { Error = true, Message = "Connection error" };
                }

                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/RemoveMemberFromGroup?groupId=" + groupId.ToString() + "&memberId=" + memberId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return result;
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true, Message = "Connection error" };
            }


        }

        /// <summary>
        /// Same download flow as DownloadSoundFile, but checks connectivity first and returns null
        /// when offline, so a null result means either no connection or a failed request.
        /// </summary>
        public static async Task<Stream> DownloadPdfStream(string URL)
        {
            try
            {
                if (!App.IsConnected())
                {
                    return null;
                }

                URL = App.ApiUrl + "Images/" + URL;
                HttpClient httpClient = new HttpClient();
                HttpResponseMessage httpResponse = await httpClient.GetAsync(URL);
                if (httpResponse.StatusCode == System.Net.HttpStatusCode.Found)
                {
                    HttpResponseMessage httpResponse2 = await httpClient.GetAsync(httpResponse.Headers.Location.AbsoluteUri);
                    return await httpResponse2.Content.ReadAsStreamAsync();
                }
                else
                {
                    return await httpResponse.Content.ReadAsStreamAsync();
                }
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Maps subscriber type ids 1 to 4 to display labels; any other id gives an empty string.
        /// Id 1 is also the type that ComputeScoreDiscount and ComputeDiscountOnPrice give no
        /// discount.
        /// </summary>
        public static string GetSubsctiberTypeName(int typeId)
        {
            string name = string.Empty;
            switch (typeId)
            {
                case 1:
                    name += "FREE";
                    break;
                case 2:
                    name += "BASIC";
                    break;
                case 3:
                    name += "PREMIUM";
                    break;
                case 4:
                    name += "PRO";
                    break;
                default:
                    break;
            }
            return name;


        }

        /// <summary>
        /// Loads the selectable networks. Offline and errors both give an empty list; a body of
        /// JSON null deserializes to null, so the caller can still receive null.
        /// </summary>
        public static async Task<List<NameValuePair>> GetNetworks()
        {
            try
            {
                if (!App.IsConnected())
                {
                    return new List<NameValuePair>();
                }
                List<NameValuePair> list = new List<NameValuePair>();
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetNetworks");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<NameValuePair>>(jsonString);
                return list;
            }
            catch (Exception ex)
            {
                return new List<NameValuePair>();
            }
        }
        /// <summary>
        /// Same offline and error handling as GetNetworks, for the list of transcription types.
        /// </summary>
        public static async Task<List<NameValuePair>> GetTranscriptionTypes()
        {
            try
            {
                if (!App.IsConnected())
                {
                    return new List<NameValuePair>();
                }

                List<NameValuePair> list = new List<NameValuePair>();
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetTranscriptionTypes");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<NameValuePair>>(jsonString);
                return list;
            }
            catch (Exception ex)
            {
                return new List<NameValuePair>();
            }
        }

        /// <summary>
        /// Loads a client's transcription requests and derives display state from them; a non-empty
        /// ResultFile is taken to mean the work is done.
        /// </summary>
        public static async Task<List<ClientTransriptionModel>> GetTranscriptionRequests(Guid clientId)
        {
            try
            {
                if (!App.IsConnected())
                {
                    return new List<ClientTransriptionModel>();
                }

                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetTranscriptionRequests?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                List<ClientTransriptionModel> list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ClientTransriptionModel>>(jsonString);
                // If the server returned JSON null, this loop throws and the catch turns it into
                // an empty list.
                foreach (var item in list)
                {
                    // Example: a ResultFile of "out.pdf" gives "completed", green and a visible
                    // download button; null or "" gives "pending", red and no button.
                    if (!string.IsNullOrEmpty(item.ResultFile))
                    {
                        item.Status = "completed";
                        item.StatusColor = "green";
                        item.Showdownload = true;
                    }
                    else
                    {
                        item.Status = "pending";
                        item.StatusColor = "red";
                        item.Showdownload = false;
                    }

                }
                return list;
            }
            catch (Exception ex)
            {
                return new List<ClientTransriptionModel>();
            }
        }

        /// <summary>
        /// Deletes the audio attached to a score; offline and failures both return Error with
        /// "Connection error".
        /// </summary>
        public static async Task<ApiResponse> DeleteScoreAudio(Guid scoreId)
        {
            try
            {
                if (!App.IsConnected())
                {
                    return new ApiResponse() { Error = true, Message = "Connection error" };
                }

                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/DeleteScoreAudio?scoreId=" + scoreId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);

                return result;
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true, Message = "Connection error" };
            }
        }
        /// <summary>
        /// Deletes a group by id, with the same offline and error handling as DeleteScoreAudio.
        /// </summary>
        public static async Task<ApiResponse> DeleteGroup(Guid groupId)
        {
            try
            {
                if (!App.IsConnected())
                {
                    return new ApiResponse() { Error = true, Message = "Connection error" };
                }

                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/DeleteGroup?groupId=" + groupId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return result;
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true, Message = "Connection error" };
            }
        }
        /// <summary>
        /// Removes a favourite by item id. Offline and failure both return a bare new ApiResponse
        /// with neither Error nor Message set here, so a caller checking Error sees only
        /// ApiResponse's defaults.
        /// </summary>
        public static async Task<ApiResponse> RemoveFavorite(Guid itemId)
        {
            try
            {
                if (!App.IsConnected())
                {
                    return new ApiResponse();
                }
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/RemoveFavorite?itemId=" + itemId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return result;

            }
            catch (Exception ex)
            {
                return new ApiResponse();
            }
        }

        /// <summary>
        /// Mirror of RemoveFavorite for the wish list, with the same bare ApiResponse on offline
        /// and failure.
        /// </summary>
        public static async Task<ApiResponse> RemoveWish(Guid itemId)
        {
            try
            {
                if (!App.IsConnected())
                {
                    return new ApiResponse();
                }

                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/RemoveWish?itemId=" + itemId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return result;
            }
            catch (Exception ex)
            {
                return new ApiResponse();
            }
        }
        /// <summary>
        /// Loads the price list for sellable formats; offline and failures return an empty list.
        /// </summary>
        public static async Task<List<NameValuePair>> GetSellableFormatPrices()
        {
            try
            {
                if (!App.IsConnected())
                {
                    return new List<NameValuePair>();
                }
                List<NameValuePair> result = new List<NameValuePair>();
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetSellableFormatPrices");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<List<NameValuePair>>(jsonString);

                return result;
            }
            catch (Exception)
            {
                return new List<NameValuePair>();
            }

        }
        /// <summary>
        /// Loads one score for the current user and prepares it for display. App.CurrentUser must
        /// be set; if it is null the URL build throws and an empty ScoreModel comes back, the same
        /// result as being offline.
        /// </summary>
        public static async Task<ScoreModel> GetScore(Guid scoreId)
        {
            try
            {
                if (!App.IsConnected())
                {
                    return new ScoreModel();
                }

                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetScore?scoreId=" + scoreId.ToString() + "&clientId=" + App.CurrentUser.UserId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                ScoreModel result = Newtonsoft.Json.JsonConvert.DeserializeObject<ScoreModel>(jsonString);
                // PriceId 1 marks a free score and gets 0; otherwise Price_str must read like
                // "GHS15.00", which becomes 15.00. Any other currency text makes Parse throw and
                // the whole result falls back to an empty ScoreModel.
                result.PriceWithoutCcy = result.PriceId == 1 ? decimal.Zero : decimal.Parse(result.Price_str.Replace("GHS", ""));
                // Turns the stored thumbnail name into an absolute URL under the server's Images
                // folder.
                result.PdfThumbnail = App.ApiUrl + "/Images/" + result.PdfThumbnail;
                // Missing recordings become empty strings, so HumanAudio and MidiAudio are never
                // null after this point; ScoreHasOtherFormats then tests HumanAudio with
                // IsNullOrEmpty.
                result.HumanAudio = !string.IsNullOrEmpty(result.HumanRecording) ? result.HumanRecording : string.Empty;
                result.MidiAudio = !string.IsNullOrEmpty(result.MidiPm3) ? result.MidiPm3 : string.Empty;
                return result;
            }
            catch (Exception)
            {
                return new ScoreModel();
            }

        }
        /// <summary>
        /// Loads the scores a client has uploaded and gives each one a Details line and a status
        /// label with colour.
        /// </summary>
        public static async Task<List<ScoreModel>> GetMyScores(Guid clientId)
        {
            try
            {
                if (!App.IsConnected())
                {
                    return new List<ScoreModel>();
                }

                List<ScoreModel> list = new List<ScoreModel>();
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetMyScores?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ScoreModel>>(jsonString);
                foreach (var item in list)
                {
                    // Details is the price text, a vertical bar, then the upload date in the
                    // current culture's short date format.
                    item.Details = item.Price_str + " | " + item.UploadDate.ToShortDateString();
                    item.Status = string.Empty;
                    item.StatusColor = "Black";
                    // The checks run in sequence and later ones overwrite earlier ones: approved
                    // shows "published", a pending edit beats a pending delete, suspension
                    // overrides all of those, and an unapproved score shows the awaiting text even
                    // when it is also suspended. Example: approved, suspended and pending edit
                    // ends as "Suspended"; unapproved and suspended ends as "Awaiting to be
                    // published".
                    if (item.IsApproved)
                    {
                        item.Status = "published";
                        item.StatusColor = "green";
                        if (item.PendingEdit)
                        {
                            item.Status = "pending edit approval";
                            item.StatusColor = "blue";
                        }
                        else if (item.PendingDelete)
                        {
                            item.Status = "pending delete approval";
                            item.StatusColor = "blue";
                        }
                    }
                    if (item.IsSuspended)
                    {
                        item.Status = "Suspended";
                        item.StatusColor = "red";
                    }

                    if (!item.IsApproved)
                    {
                        item.Status = "Awaiting to be published";
                        item.StatusColor = "#b8860b";
                    }


                }
                return list;

            }
            catch (Exception)
            {
                return new List<ScoreModel>();
            }

        }
        /// <summary>
        /// Supplies the home list. A non-empty App.AdvancedSearchResults takes priority once: it is
        /// decorated, returned in place of the server list and cleared, so the next call goes back
        /// to the server. Otherwise it fetches the week's top scores for App.CurrentUser; a null
        /// CurrentUser or any failure gives an empty list.
        /// </summary>
        public static async Task<List<ScoreModel>> GetTopScoresForWeek()
        {

            try
            {
                if (!App.IsConnected())
                {
                    return new List<ScoreModel>();
                }

                if (App.AdvancedSearchResults != null && App.AdvancedSearchResults.Any())
                {
                    var res = App.AdvancedSearchResults;
                    // Cleared before the loop, so even if decorating an item throws, the stored
                    // search results are gone and the catch returns an empty list.
                    App.AdvancedSearchResults = null;
                    
                    foreach (var item in res)
                    {
                        // Same price, thumbnail and audio preparation as GetScore, plus a randomly
                        // chosen bundled icon.
                        item.PriceWithoutCcy = item.PriceId == 1 ? decimal.Zero : decimal.Parse(item.Price_str.Replace("GHS", ""));
                        item.PdfThumbnail = App.ApiUrl + "/Images/" + item.PdfThumbnail;
                        item.HumanAudio = !string.IsNullOrEmpty(item.HumanRecording) ? item.HumanRecording : string.Empty;
                        item.MidiAudio = !string.IsNullOrEmpty(item.MidiPm3) ? item.MidiPm3 : string.Empty;
                        item.ScoreImg = GetScoreIcon();

                        // Users known not to be Ghanaian see the flat App.ScoreUSDPrice, set by
                        // GetCurrentSubscriptionSummary, on every paid score regardless of its GHS
                        // price; with 2.50 a paid score shows "USD2.50". While IsGhanaUser is
                        // still null the GHS values are kept.
                        if (App.IsGhanaUser.HasValue && !App.IsGhanaUser.Value && item.PriceId > 1)
                        {
                            item.PriceWithoutCcy = App.ScoreUSDPrice;
                            item.Price_str = "USD" + App.ScoreUSDPrice.ToString();
                        }

                        if (App.IsGhanaUser.HasValue && !App.IsGhanaUser.Value && item.PriceId == 1)
                        {
                            item.PriceWithoutCcy = 0.00M;
                        }


                    }
                    return res;
                }

                List<ScoreModel> list = new List<ScoreModel>();
                Init();
                // isLiveApk is sent as "True", the text bool.ToString produces.
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetTopScoresForWeek?clientId=" + App.CurrentUser.UserId.ToString() + "&isLiveApk=" + true.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ScoreModel>>(jsonString);
                // User-level flags are read from the first score; an empty list leaves
                // App.HasPendingPurchases and App.HasGroups as they were.
                if (list.Any())
                {
                    App.HasPendingPurchases = list.FirstOrDefault().HasPendingGiftPurchases;
                    App.HasGroups = list.FirstOrDefault().HasGroups;
                }
                // The loop changes the items themselves, so walking a sorted view still decorates
                // every element of list.
                foreach (var item in list.OrderByDescending(x => x.IsTopScore))
                {
                    item.PriceWithoutCcy = item.PriceId == 1 ? decimal.Zero : decimal.Parse(item.Price_str.Replace("GHS", ""));
                    item.PdfThumbnail = App.ApiUrl + "/Images/" + item.PdfThumbnail;
                    item.HumanAudio = !string.IsNullOrEmpty(item.HumanRecording) ? item.HumanRecording : string.Empty;
                    item.MidiAudio = !string.IsNullOrEmpty(item.MidiPm3) ? item.MidiPm3 : string.Empty;
                    item.ScoreImg = GetScoreIcon();

                    if (App.IsGhanaUser.HasValue && !App.IsGhanaUser.Value && item.PriceId > 1)
                    {
                        item.PriceWithoutCcy = App.ScoreUSDPrice;
                        item.Price_str = "USD" + App.ScoreUSDPrice.ToString();
                    }

                    if (App.IsGhanaUser.HasValue && !App.IsGhanaUser.Value && item.PriceId == 1)
                    {
                        item.PriceWithoutCcy = 0.00M;
                    }


                }
                // Sorting a bool descending puts top scores first; OrderByDescending is stable, so
                // the server's order is kept inside each group.
                return list.OrderByDescending(x => x.IsTopScore).ToList();
            }
            catch (Exception)
            {
                return new List<ScoreModel>();
            }

        }
        /// <summary>
        /// Picks one of ten bundled icon names; Next(0, 10) yields 0 to 9, matching the list's
        /// indexes, so the lookup cannot go out of range.
        /// </summary>
        private static string GetScoreIcon()
        {
            Random random = new Random();
            Int32 numRnd = random.Next(0, 10);
            List<string> arr = new List<string>() { "score1.png", "score2.png", "score3.png", "score4.png", "score5.png", "score6.png", "score7.png", "score8.png", "score9.png", "score10.png" };
            return arr[numRnd];
        }

        public static ApiResponse PostPaymentToApi(PaymentOrder pay)
        {
            return new ApiResponse() { Error = false, Message = string.Empty };
        }
        /// <summary>
        /// Makes sure a folder exists in PCLStorage's local storage, reusing it on repeat calls
        /// through OpenIfExists, and rewrites a text file in it each time through ReplaceExisting.
        /// </summary>
        public static async Task CreateAppBaseFolder()
        {

            PCLStorage.IFolder rootFolder = PCLStorage.FileSystem.Current.LocalStorage;
            PCLStorage.IFolder folder = await rootFolder.CreateFolderAsync("ElnoVikFiles", PCLStorage.CreationCollisionOption.OpenIfExists);
            PCLStorage.IFile file = await folder.CreateFileAsync("answer.txt", PCLStorage.CreationCollisionOption.ReplaceExisting);
            await file.WriteAllTextAsync("JOHN DOE");
        }

        /// <summary>
        /// Marks an invalid field by tinting its background DarkKhaki; RemoveFieldError clears the
        /// mark by setting white, not by restoring the earlier colour.
        /// </summary>
        public static void IndicateFieldError(VisualElement element)
        {
            element.BackgroundColor = Color.DarkKhaki;
        }
        /// <summary>
        /// Only Label elements change; any other element passes through untouched.
        /// </summary>
        public static void PaintLabelAsRed(VisualElement element)
        {
            if (element is Label)
            {
                (element as Label).TextColor = Color.Red;
            }
        }
        /// <summary>
        /// col must be a hex string that Color.FromHex accepts, such as "#336699".
        /// </summary>
        public static void SetTabBgColor(VisualElement element, string col)
        {
            element.BackgroundColor = Color.FromHex(col);
        }
        /// <summary>
        /// Shows a loading overlay for about one second and hides it when the using block disposes
        /// the dialog. Being async void, it hands control back to the caller at the first await, so
        /// the caller cannot wait for the overlay to close or observe its exceptions.
        /// </summary>
        public static async void ShowLoader(string message)
        {
            using (var dialog = UserDialogs.Instance.Loading(message, maskType: MaskType.Clear))
            {
                await Task.Delay(1000);
            }
        }

        /// <summary>
        /// Derives a format label from the extension after trimming and lower-casing, so " Song.MP3
        /// " gives "MP3". Only ".mp3", ".mid" and ".pdf" are recognised; ".midi", any other
        /// extension, null and "" give an empty string.
        /// </summary>
        public static string GetFormatFromName(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }
            fileName = fileName.Trim().ToLower();
            string format = string.Empty;
            if (fileName.EndsWith(".mp3"))
            {
                format = "MP3";
            }
            else if (fileName.EndsWith(".mid"))
            {
                format = "MIDI";
            }
            else if (fileName.EndsWith(".pdf"))
            {
                format = "PDF";
            }
            return format;
        }

        /// <summary>
        /// Delegates to XamEncDec for the app's local storage path.
        /// </summary>
        public static string GetAppLocalPath()
        {
            return XamEncDec.GetLocalPath();
        }

        /// <summary>
        /// Records a score purchase on the backend: fills a ScorePurchaseModel from the checkout
        /// data and posts it to AddPurchase. Offline and any exception return Error with the text
        /// "ERROR".
        /// </summary>
        public static async Task<ApiResponse> PostPurchaseToBackEnd(PurchaseModel purchase, ScoreModel score, bool isStaff, bool isSolfa, bool isLyrics, bool isHumanRecording, bool isGift = false, string beneficiaryId = null)
        {

            try
            {

                if (!App.IsConnected())
                {
                    return new ApiResponse() { Error = true, Message = "ERROR" };
                }

                // Writes back into the caller's purchase object, so after this call an empty PayBy
                // reads "Free" there too.
                if (String.IsNullOrEmpty(purchase.PayBy))
                {
                    purchase.PayBy = "Free";
                }
                // The score is credited to beneficiaryId when given, otherwise to App.CurrentUser.
                // Price rebuilds the pre-discount amount, e.g. TotalAmtDue 12 and Discount 3 give
                // Price 15. IsDollarPayment is true only when PayBy is "card" in any letter case.
                // Id and TransReference are fresh Guids made on the device, and CreatedDate is
                // local time.
                ScorePurchaseModel model = new ScorePurchaseModel()
                {
                    AmountDue = purchase.TotalAmtDue,
                    CardName = purchase.CardName,
                    CardNumber = purchase.CardNumber,
                    CardType = "",
                    CCV = purchase.CardCVV,
                    ClientId = !String.IsNullOrEmpty(beneficiaryId) ? Guid.Parse(beneficiaryId) : App.CurrentUser.UserId,
                    CreatedDate = DateTime.Now,
                    DebitNumber = purchase.MomoNumber,
                    Discount = purchase.Discount,
                    Expiry = purchase.CardExpDate,
                    HumanRecordingIncluded = isHumanRecording,
                    Id = Guid.NewGuid(),
                    IsGift = isGift,
                    LyricsIncluded = isLyrics,
                    NetworkId = purchase.NetworkId,
                    PaidBy = purchase.PayBy,
                    Price = purchase.TotalAmtDue + purchase.Discount,
                    ScoreId = score.ScoreId,
                    SolfaIncluded = isSolfa,
                    StaffIncluded = isStaff,
                    TransReference = Guid.NewGuid().ToString(),
                    GiftBy = null,
                    PurchasedFor = null,
                    Redeemed = null,
                    IsDollarPayment = !String.IsNullOrEmpty(purchase.PayBy) && purchase.PayBy.ToUpper() == "CARD" ? true : false
                };
                // For a gift, beneficiaryId must parse as a Guid; a null or malformed value throws
                // here and the catch returns the "ERROR" response. The gift starts unredeemed and
                // names the current user as giver.
                if (isGift)
                {
                    model.PurchasedFor = Guid.Parse(beneficiaryId);
                    model.Redeemed = false;
                    model.GiftBy = App.CurrentUser.UserId;
                }
                Init();
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage httpResponse = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/AddPurchase", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                ApiResponse apiResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return apiResponse;

            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true, Message = "ERROR" };
            }
        }
        /// <summary>
        /// Posts the subscription change to the RenewSubscription route; offline and failures give
        /// Error with "ERROR".
        /// </summary>
        public static async Task<ApiResponse> RenewSubscription(UpdateClientSubscriptionModel model)
        {

            try
            {

                if (!App.IsConnected())
                {
                    return new ApiResponse() { Error = true, Message = "ERROR" };
                }

                Init();
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage httpResponse = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/RenewSubscription", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true, Message = "ERROR" };
            }
        }
        /// <summary>
        /// Same body and error handling as RenewSubscription, sent to UpgradeSubscription.
        /// </summary>
        public static async Task<ApiResponse> UpgradeSubscription(UpdateClientSubscriptionModel model)
        {

            try
            {
                if (!App.IsConnected())
                {
                    return new ApiResponse() { Error = true, Message = "ERROR" };
                }


                Init();
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage httpResponse = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/UpgradeSubscription", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true, Message = "ERROR" };
            }
        }
        /// <summary>
        /// Same again for UpdateSubscription; the three members differ only in route.
        /// </summary>
        public static async Task<ApiResponse> UpdateSubscription(UpdateClientSubscriptionModel model)
        {

            try
            {
                if (!App.IsConnected())
                {
                    return new ApiResponse() { Error = true, Message = "ERROR" };
                }

                Init();
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage httpResponse = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/UpdateSubscription", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true, Message = "ERROR" };
            }
        }
        /// <summary>
        /// Posts the search parameters and returns the raw matches without price or thumbnail
        /// preparation; GetTopScoresForWeek prepares whatever is stored in
        /// App.AdvancedSearchResults. Offline gives an empty list but an exception gives null, so
        /// callers must handle both.
        /// </summary>
        public static async Task<List<ScoreModel>> AdvancedSearch(AdvancedSearchParams model)
        {

            try
            {
                if (!App.IsConnected())
                {
                    return new List<ScoreModel>();
                }

                Init();
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage httpResponse = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/AdvancedSearch", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ScoreModel>>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Loads price options; there is no connectivity check, so an offline call fails inside the
        /// request and the catch returns an empty list.
        /// </summary>
        public static async Task<List<NameValuePair>> GetPrices()
        {
            try
            {

                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetPrices");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<NameValuePair>>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new List<NameValuePair>();
            }
        }
        /// <summary>
        /// Loads the available formats, with the same fallback as GetPrices.
        /// </summary>
        public static async Task<List<NameValuePair>> GetFormats()
        {
            try
            {

                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/getformats");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<NameValuePair>>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new List<NameValuePair>();
            }
        }
        /// <summary>
        /// Loads the members of one group; failures give an empty list.
        /// </summary>
        public static async Task<List<GroupMemberModel>> GetGroupMembers(Guid groupId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetGroupMembers?groupId=" + groupId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                List<GroupMemberModel> grpMembers = Newtonsoft.Json.JsonConvert.DeserializeObject<List<GroupMemberModel>>(jsonString);
                return grpMembers;
            }
            catch (Exception)
            {
                return new List<GroupMemberModel>();
            }
        }

        /// <summary>
        /// Asks whether a score is in the client's favourites; the answer comes inside the
        /// ApiResponse, and a failure reports Error with "Connection error".
        /// </summary>
        public static async Task<ApiResponse> IsInFavorites(Guid clientId, Guid scoreId)
        {
            try
            {
                Init();
                string url = _client.BaseAddress?.ToString() + "/api/App/IsInFavorites?clientId=" + clientId.ToString() + "&scoreId=" + scoreId.ToString();
                HttpResponseMessage httpResponse = await _client.GetAsync(url);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                ApiResponse resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true, Message = "Connection error" };
            }
        }

        /// <summary>
        /// Returns three states: the server's true or false, or null when the request or parsing
        /// fails, so callers can tell "not mapped" from "could not check". The body must be a bare
        /// JSON boolean.
        /// </summary>
        public static async Task<bool?> IsDeviceMappedToAccount(Guid clientId, string deviceId)
        {
            try
            {
                Init();
                string url = _client.BaseAddress?.ToString() + "/api/App/IsDeviceMappedToAccount?clientId=" + clientId.ToString() + "&deviceId=" + deviceId;
                HttpResponseMessage httpResponse = await _client.GetAsync(url);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<bool>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Links a device id to the client account; deviceId is appended as it is, so it must
        /// already be text that fits in a query string, such as the id from GetDeviceId.
        /// </summary>
        public static async Task<ApiResponse> MapUserToDevice(Guid clientId, string deviceId)
        {
            try
            {
                Init();
                string url = _client.BaseAddress?.ToString() + "/api/App/MapUserToDevice?clientId=" + clientId.ToString() + "&deviceId=" + deviceId;
                HttpResponseMessage httpResponse = await _client.GetAsync(url);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                ApiResponse resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true, Message = "Connection error" };
            }
        }
        /// <summary>
        /// Adds a score to the client's favourites, reporting "Connection error" on any failure.
        /// </summary>
        public static async Task<ApiResponse> AddToFavorites(Guid clientId, Guid scoreId)
        {
            try
            {
                Init();
                string url = _client.BaseAddress?.ToString() + "/api/App/AddToFavorites?clientId=" + clientId.ToString() + "&scoreId=" + scoreId.ToString();
                HttpResponseMessage httpResponse = await _client.GetAsync(url);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                ApiResponse resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true, Message = "Connection error" };
            }
        }
        /// <summary>
        /// Renames a group; the new name is escaped so spaces or '&amp;' survive the query string.
        /// A null name makes EscapeDataString throw, which returns the "Connection error" response.
        /// </summary>
        public static async Task<ApiResponse> EditGroupName(Guid groupId, string newName)
        {
            try
            {
                Init();
                string url = _client.BaseAddress?.ToString() + "/api/App/EditGroupName?groupId=" + groupId.ToString() + "&newName=" + Uri.EscapeDataString(newName);
                HttpResponseMessage httpResponse = await _client.GetAsync(url);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                ApiResponse resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true, Message = "Connection error" };
            }
        }
        /// <summary>
        /// Updates the profile's about text; null is sent as an empty string instead of failing.
        /// </summary>
        public static async Task<ApiResponse> EditAbout(Guid clientId, string about)
        {
            try
            {
                Init();
                string url = _client.BaseAddress?.ToString() + "/api/App/EditAbout?clientId=" + clientId.ToString() + "&about=" + Uri.EscapeDataString(about ?? "");
                HttpResponseMessage httpResponse = await _client.GetAsync(url);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                ApiResponse resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true, Message = "Connection error" };
            }
        }
        /// <summary>
        /// Adds a score to the client's wish list, with the same error handling as AddToFavorites.
        /// </summary>
        public static async Task<ApiResponse> AddToWishList(Guid clientId, Guid scoreId)
        {
            try
            {
                Init();
                string url = _client.BaseAddress?.ToString() + "/api/App/AddToWishList?clientId=" + clientId.ToString() + "&scoreId=" + scoreId.ToString();
                HttpResponseMessage httpResponse = await _client.GetAsync(url);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                ApiResponse resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true, Message = "Connection error" };
            }
        }

        /// <summary>
        /// Loads the current subscription for a username and stores it in App state: the profile
        /// read later by IsAccountAboutToExpire, the USD score price used by GetTopScoresForWeek,
        /// and an expiry flag. A failed request or unreadable body throws before any App value
        /// changes and returns an empty NameValuePair.
        /// </summary>
        public static async Task<NameValuePair> GetCurrentSubscriptionSummary(string username)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetCurrentSubscriptionSummary?username=" + Uri.EscapeDataString(username));
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var summary = Newtonsoft.Json.JsonConvert.DeserializeObject<NameValuePair>(jsonString);
                // Assigned before ScoreUSDPrice is read, so a JSON null body stores null here and
                // then throws on the next line; IsAccountAboutToExpire would afterwards return
                // null.
                App.CurrentSubscriptionProfile = summary;
                App.ScoreUSDPrice = summary.ScoreUSDPrice;
                // HasSubscriptionExpired is only set to true here; an expiry still in the future
                // leaves any earlier value in place.
                if (summary.Expiry.HasValue)
                {
                    if (DateTime.Now > summary.Expiry.Value)
                    {
                        App.HasSubscriptionExpired = true;
                    }
                }

                return summary;
            }
            catch (Exception)
            {
                return new NameValuePair();
            }
        }

        /// <summary>
        /// Reports whether the subscription ends within ten days, using the profile stored by
        /// GetCurrentSubscriptionSummary. The flag is also raised for a subscription already past
        /// expiry, since its day count is negative. With no stored profile the property access
        /// throws and the method returns null.
        /// </summary>
        public static ExpiryPrompt IsAccountAboutToExpire()
        {
            try
            {
                if (App.CurrentSubscriptionProfile.Expiry.HasValue)
                {
                    // Keeps fractional days, e.g. an expiry nine and a bit days away gives a value
                    // like 9.6.
                    var numDaysLeft = App.CurrentSubscriptionProfile.Expiry.Value.Subtract(DateTime.Now).TotalDays;
                    // Convert.ToInt32 rounds to the nearest whole number with halves to even, so
                    // 9.6 becomes 10, 2.5 becomes 2 and an expiry 1.2 days ago becomes -1.
                    if (numDaysLeft <= 10)
                    {
                        return new ExpiryPrompt()
                        {
                            AboutHasExpired = true,
                            Days = Convert.ToInt32(numDaysLeft)
                        };
                    }
                    return new ExpiryPrompt()
                    {
                        AboutHasExpired = false,
                        Days = 0
                    };
                }

                // A profile with no expiry date is treated as not about to expire.
                return new ExpiryPrompt()
                {
                    AboutHasExpired = false,
                    Days = 0
                };
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Loads contact details; failure gives an empty ContactUsModel.
        /// </summary>
        public static async Task<ContactUsModel> GetContactInfo()
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetContactInfo");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                ContactUsModel resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ContactUsModel>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ContactUsModel();
            }

        }
        /// <summary>
        /// Loads the theme list; failure gives an empty list.
        /// </summary>
        public static async Task<List<NameValuePair>> GetThemes()
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetThemes");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<NameValuePair>>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new List<NameValuePair>();
            }


        }
        /// <summary>
        /// Loads the client's score sales and builds a credit label for each one.
        /// </summary>
        public static async Task<List<ClientPurchasesModel>> GetClientScoreSales(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetClientScoreSales?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                List<ClientPurchasesModel> sales = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ClientPurchasesModel>>(jsonString);
                foreach (var item in sales)
                {
                    // Always labelled GHS, whatever IsGhanaUser says; N2 adds grouping and two
                    // decimals, so 1234.5 shows as "Credit: GHS1,234.50" in an English culture.
                    item.CreditAmt = "Credit: GHS" + item.Credit.ToString("N2");
                }
                return sales;
            }
            catch (Exception)
            {
                return new List<ClientPurchasesModel>();
            }

        }
        /// <summary>
        /// Loads difficulty levels; failure gives an empty list.
        /// </summary>
        public static async Task<List<NameValuePair>> GetDifficultyLevel()
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetDifficultyLevel");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<NameValuePair>>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new List<NameValuePair>();
            }

        }

        /// <summary>
        /// Starts deletion of the client account; failure returns Error with the exception's
        /// message.
        /// </summary>
        public static async Task<ApiResponse> InitiateAccountDelete(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/InitiateAccountDelete?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true, Message = ex.Message };
            }
        }
        /// <summary>
        /// Loads the client's notification settings; failure gives a new default settings object.
        /// </summary>
        public static async Task<NotificationSettingsModel> GetNotificationSettings(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetNotificationSettings?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<NotificationSettingsModel>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new NotificationSettingsModel();
            }

        }
        /// <summary>
        /// Loads the client's personalization, falling back to a new default model on failure.
        /// </summary>
        public static async Task<AppPersonalizationModel> GetAppPersonalization(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetAppPersonalization?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<AppPersonalizationModel>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new AppPersonalizationModel();
            }

        }
        /// <summary>
        /// Checks credentials; both values go through Uri.EscapeDataString so characters such as
        /// '&amp;', '+' or '=' cannot break the query. Failure returns a SignUpModel with Error and
        /// "Connection error".
        /// </summary>
        public static async Task<SignUpModel> ValidateLogin(string username, string password)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/ValidateLogin?username=" + Uri.EscapeDataString(username) + "&password=" + Uri.EscapeDataString(password));
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<SignUpModel>(jsonString);
                return result;
            }
            catch (Exception)
            {
                return new SignUpModel() { Error = true, Message = "Connection error" };
            }
        }
        /// <summary>
        /// Looks a user up by username, phone and email, all escaped; a null in any of them throws
        /// inside EscapeDataString and that exception's message comes back in the SignUpModel.
        /// </summary>
        public static async Task<SignUpModel> GetUserByUsernameAndPhone(string username, string phone, string email)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetUserByUsernameAndPhone?username=" + Uri.EscapeDataString(username) + "&phone=" + Uri.EscapeDataString(phone) + "&email=" + Uri.EscapeDataString(email));
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<SignUpModel>(jsonString);
                return result;
            }
            catch (Exception ex)
            {
                return new SignUpModel() { Error = true, Message = ex.Message };
            }
        }
        /// <summary>
        /// Checks a PIN for the client; any failure reports "Authentication failed", the same text
        /// whether the network failed or the body could not be read.
        /// </summary>
        public static async Task<ApiResponse> ValidatePin(Guid clientId, string pin)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/ValidatePin?clientId=" + clientId.ToString() + "&pin=" + Uri.EscapeDataString(pin));
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return result;
            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true, Message = "Authentication failed" };
            }
        }

        /// <summary>
        /// Loads the client's balances; failure returns the model with Error and the exception
        /// message.
        /// </summary>
        public static async Task<ClientBalanceModel> GetClientBalances(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetClientBalances?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ClientBalanceModel>(jsonString);
                return result;
            }
            catch (Exception ex)
            {
                return new ClientBalanceModel() { Error = true, Message = ex.Message };
            }
        }
        /// <summary>
        /// Marks one notification read; failure returns Error with the exception message.
        /// </summary>
        public static async Task<ApiResponse> MarkNotificationAsRead(Guid itemId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/MarkNotificationAsRead?itemId=" + itemId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return result;
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true, Message = ex.Message };
            }
        }
        /// <summary>
        /// Loads the client's settlements; failure gives an empty list.
        /// </summary>
        public static async Task<List<SettlementModel>> GetClientSettlements(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetClientSettlements?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SettlementModel>>(jsonString);
                return result;
            }
            catch (Exception)
            {
                return new List<SettlementModel>();
            }
        }

        /// <summary>
        /// Returns a number from min up to but not including max, e.g. (1, 4) gives 1, 2 or 3;
        /// equal bounds return min, and min greater than max makes Next throw to the caller.
        /// </summary>
        public static int GetRandomInt(int min, int max)
        {
            Random random = new Random();
            var num = random.Next(min, max);
            return num;
        }
        /// <summary>
        /// String form of GetRandomInt with the same bounds, e.g. (1000, 10000) gives a four-digit
        /// string.
        /// </summary>
        public static string GetRandomNumber(int min, int max)
        {
            Random random = new Random();
            var num = random.Next(min, max).ToString();
            return num;
        }
        /// <summary>
        /// Loads subscription types and caches them in App.SubscriptionTypes, which both discount
        /// methods search, so this must run before those are used. A failure returns an empty list
        /// and leaves the cached value as it was.
        /// </summary>
        public static async Task<List<SubscribtionTypeModel>> GetSubscriberTypes()
        {
            try
            {

                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetSubsciptionTypes");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                List<SubscribtionTypeModel> sub = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SubscribtionTypeModel>>(jsonString);
                App.SubscriptionTypes = sub;
                return sub;
            }
            catch (Exception)
            {
                return new List<SubscribtionTypeModel>();
            }
        }
        /// <summary>
        /// Posts a hard-copy request. This does not call Init, so it relies on an earlier call
        /// having set _client.BaseAddress; before that the URL stays relative, the request fails,
        /// and the catch returns Error with no message.
        /// </summary>
        public static async Task<ApiResponse> HardCopyRequest(HardCopyRequestModel model)
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/HardCopyRequest", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true };
            }
        }
        /// <summary>
        /// Posts score edits; it also skips Init and has the same dependency on an earlier Init
        /// call.
        /// </summary>
        public static async Task<ApiResponse> EditScore(EditScoreModel model)
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/EditScore", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true };
            }
        }
        /// <summary>
        /// Posts new group members, again without calling Init first.
        /// </summary>
        public static async Task<ApiResponse> AddMembersToGroup(AddMembersToGroupModel model)
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/AddMembersToGroup", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true };
            }
        }
        /// <summary>
        /// Records a search that found nothing, also without calling Init.
        /// </summary>
        public static async Task<ApiResponse> AddNotFoundSearchQuery(NotFoundSearchRequestModel model)
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/AddNotFoundSearchQuery", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true };
            }
        }
        /// <summary>
        /// Loads one page of notifications: take limits the count and skip offsets it, e.g. take 20
        /// and skip 40 asks for the third page of twenty.
        /// </summary>
        public static async Task<List<ClientNotificationModel>> GetNotifications(Guid clientId, int take, int skip)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetNotifications?clientId=" + clientId.ToString() + "&take=" + take.ToString() + "&skip=" + skip.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ClientNotificationModel>>(jsonString);
                foreach (var item in result)
                {
                    // "g" gives the current culture's short date followed by its short time.
                    item.Date = item.CreatedDate.ToString("g");
                    // Unread items get a highlight colour and read ones gray, so the list shows
                    // which still need attention.
                    item.Status = item.IsRead ? "Read" : "Unread";
                    item.StatusColor = item.IsRead ? "Gray" : "#ED467C";
                }
                return result;
            }
            catch (Exception)
            {
                return new List<ClientNotificationModel>();
            }
        }
        /// <summary>
        /// Posts a PIN change; like the POST helpers after it through AddGroup, it skips Init and
        /// returns Error without a message on any failure.
        /// </summary>
        public static async Task<ApiResponse> ChangePin(ChangePinModel model)
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/ChangePin", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true };
            }
        }
        /// <summary>
        /// Posts a PIN replacement, with the same Init dependency as ChangePin.
        /// </summary>
        public static async Task<ApiResponse> ReplacePin(ReplacePinModel model)
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/ReplacePin", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true };
            }
        }
        /// <summary>
        /// Posts changes to a reminder.
        /// </summary>
        public static async Task<ApiResponse> UpdateReminder(UpdateReminder model)
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/UpdateReminder", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true };
            }
        }
        /// <summary>
        /// Saves the notification settings read by GetNotificationSettings.
        /// </summary>
        public static async Task<ApiResponse> UpdateNotificationSettings(NotificationSettingsModel model)
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/UpdateNotificationSettings", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true };
            }
        }
        /// <summary>
        /// Saves the personalization read by GetAppPersonalization.
        /// </summary>
        public static async Task<ApiResponse> UpdateAppPersonalization(AppPersonalizationModel model)
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/UpdateAppPersonalization", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true };
            }
        }
        /// <summary>
        /// Posts a cashout request.
        /// </summary>
        public static async Task<ApiResponse> InitiateCashout(CashoutRequestModel model)
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/InitiateCashout", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true };
            }
        }
        /// <summary>
        /// Creates a group through the AddNewGroup route.
        /// </summary>
        public static async Task<ApiResponse> AddGroup(NewGroupModel model)
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/AddNewGroup", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true };
            }
        }

        /// <summary>
        /// Records a view of a score by the current user; App.CurrentUser must be set, otherwise a
        /// bare ApiResponse comes back.
        /// </summary>
        public static async Task<ApiResponse> UpdateScoreView(Guid scoreId)
        {
            try
            {
                Init();
                string url = _client.BaseAddress?.ToString() + "/api/App/UpdateScoreView?scoreId=" + scoreId.ToString() + "&clientId=" + App.CurrentUser.UserId.ToString();
                HttpResponseMessage httpResponse = await _client.GetAsync(url);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ApiResponse();
            }

        }

        /// <summary>
        /// Loads the client's shop service request; failure gives null rather than an empty model.
        /// </summary>
        public static async Task<ShopRequestModel> GetClientShopServiceRequest(Guid clientId)
        {
            try
            {
                Init();
                string url = _client.BaseAddress?.ToString() + "/api/App/GetClientShopServiceRequest?clientId=" + clientId.ToString();
                HttpResponseMessage httpResponse = await _client.GetAsync(url);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ShopRequestModel>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Resets each element's background to white, undoing IndicateFieldError.
        /// </summary>
        public static void RemoveFieldError(List<VisualElement> elements)
        {
            foreach (var item in elements)
            {
                item.BackgroundColor = Color.FromHex("#FFFFFF");
            }
        }

        public static bool IsEmailValid(string email)
        {
            if (String.IsNullOrEmpty(email))
            {
                return false;
            }
            Regex regex = new Regex(@"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
            return regex.IsMatch(email) && !email.EndsWith(".");
        }


        /// <summary>
        /// Loads countries from the GetCountries route; failure gives an empty list.
        /// </summary>
        public static async Task<List<NameValuePair>> GetCountryList()
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetCountries");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<NameValuePair>>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new List<NameValuePair>();
            }
        }
        /// <summary>
        /// Loads the client profile; failure gives a new UserProfile.
        /// </summary>
        public static async Task<UserProfile> GetUserProfile(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/getclientprofile?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<UserProfile>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new UserProfile();
            }
        }
        /// <summary>
        /// Loads the composer list; failure gives an empty list.
        /// </summary>
        public static async Task<List<NameValuePair>> GetComposers()
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetComposers");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<NameValuePair>>(jsonString);
                return list;
            }
            catch (Exception)
            {
                return new List<NameValuePair>();
            }

        }
        /// <summary>
        /// Fetches the client's current PIN inside an ApiResponse; failure gives a bare
        /// ApiResponse.
        /// </summary>
        public static async Task<ApiResponse> GetCurrentPin(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetCurrentPin?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ApiResponse();
            }

        }
        /// <summary>
        /// Loads score book items; each gets DateString in the "g" form and IsOn set to false, so
        /// every toggle starts off.
        /// </summary>
        public static async Task<List<ScoreBookPurchaseModel>> GetScoreBookItems(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetScoreBookItems?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var items = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ScoreBookPurchaseModel>>(jsonString);

                foreach (var item in items)
                {
                    item.DateString = item.CreatedDate.ToString("g");
                    item.IsOn = false;
                }
                return items;
            }
            catch (Exception)
            {
                return new List<ScoreBookPurchaseModel>();
            }

        }


        /// <summary>
        /// Asks the server whether the client is Ghanaian and stores the answer in App.IsGhanaUser,
        /// which GetTopScoresForWeek, GetCurrencySymbol and GetPaymentMethods read. On failure the
        /// user is treated as Ghanaian, so prices stay in GHS and only Mobile Money is offered.
        /// </summary>
        public static async Task<bool> IsGhanaianUser(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/IsGhanaianUser?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var isGhanaian = Newtonsoft.Json.JsonConvert.DeserializeObject<bool>(jsonString);
                App.IsGhanaUser = isGhanaian;
                return isGhanaian;
            }
            catch (Exception)
            {
                App.IsGhanaUser = true;
                return true;
            }

        }
        /// <summary>
        /// Rejects every pending gift for the client; an exception gives null, not an error
        /// response.
        /// </summary>
        public static async Task<ApiResponse> RejectPendingGifts(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/RejectPendingGifts?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Sends the ids comma-joined, e.g. ["a1", "b2"] becomes "a1,b2", appended without
        /// escaping. The join runs before the try, so a null list throws to the caller.
        /// </summary>
        public static async Task<ApiResponse> RejectPendingListItems(List<string> itemIds)
        {
            string ids = String.Join(",", itemIds);
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/RejectPendingListItems?itemIds=" + ids);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception ex)
            {
                return new ApiResponse() { Error = true, Message = ex.Message };
            }
        }
        /// <summary>
        /// Loads pending gift scores from the getpendingscorestaff route; DateString uses Date's
        /// default ToString rather than "g", and IsOn starts false.
        /// </summary>
        public static async Task<List<PendingGiftScores>> GetPendingPurchases(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/getpendingscorestaff?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;

                var list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PendingGiftScores>>(jsonString);

                foreach (var item in list)
                {
                    item.DateString = item.Date.ToString();
                    item.IsOn = false;
                }
                return list;
            }
            catch (Exception)
            {
                return new List<PendingGiftScores>();
            }
        }
        /// <summary>
        /// Changes the client's phone number; the new number is escaped so a leading '+' is not
        /// read as a space.
        /// </summary>
        public static async Task<ApiResponse> ChangePhoneNumber(Guid clientId, string newNumber)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/ChangePhoneNumber?clientId=" + clientId.ToString() + "&newNumber=" + Uri.EscapeDataString(newNumber));
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new ApiResponse() { Error = true, Message = "Connection error" };
            }
        }

        /// <summary>
        /// Loads favourites for App.CurrentUser; each PdfThumbnail is replaced by a random bundled
        /// icon name, so the server's value is not shown.
        /// </summary>
        public static async Task<List<FavoriteItemModel>> GetFavoriteList()
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetFavoriteList?clientId=" + App.CurrentUser.UserId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<FavoriteItemModel>>(jsonString);
                foreach (var item in resp)
                {
                    item.PdfThumbnail = GetScoreIcon();
                }
                return resp;
            }
            catch (Exception)
            {
                return new List<FavoriteItemModel>();
            }
        }
        /// <summary>
        /// Same as GetFavoriteList for the wish list, including the random icon.
        /// </summary>
        public static async Task<List<WishItemItemModel>> GetWishList()
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetWishList?clientId=" + App.CurrentUser.UserId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<WishItemItemModel>>(jsonString);
                foreach (var item in resp)
                {
                    item.PdfThumbnail = GetScoreIcon();
                }
                return resp;
            }
            catch (Exception)
            {
                return new List<WishItemItemModel>();
            }
        }
        /// <summary>
        /// Returns genres sorted by name. Offline it reads the SQLite cache; online it fetches
        /// them, builds image URLs and adds any new genres to the cache.
        /// </summary>
        public static async Task<List<NameValuePair>> GetGenreList()
        {
            try
            {
                
                if (!App.IsConnected())
                {
                    List<NameValuePair> pairList = new List<NameValuePair>();
                    // Cached rows hold only id, name and image, so Value is set to zero for each
                    // pair.
                    var genresFromDb = _connection.Table<GenreList>().ToListAsync().Result.ToList();
                    foreach (var item in genresFromDb.OrderBy(x => x.Name))
                    {
                        pairList.Add(new NameValuePair()
                        {
                            Id = item.GenreId,
                            Img = item.Img,
                            Name = item.Name,
                            Value = decimal.Zero
                        });
                    }
                    return pairList.OrderBy(x=>x.Name).ToList();
                }
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetGenreList");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<NameValuePair>>(jsonString);
                foreach (var item in resp)
                {
                    // Converted to full URLs before caching, so the cache stores absolute image
                    // URLs and the offline path can return them as they are.
                    item.Img = App.ApiUrl + "Images/" + item.Img;
                }

                // Only ids missing from the cache are inserted; existing rows keep their old name
                // and image even if the server has changed them.
                var genres = _connection.Table<GenreList>().ToListAsync().Result.ToList();
                foreach (var item in resp.OrderBy(x => x.Name))
                {
                    if (!genres.Any(x => x.GenreId == item.Id))
                    {
                        GenreList genre = new GenreList()
                        {
                            GenreId = item.Id,
                            Name = item.Name,
                            Img = item.Img
                        };
                        await _connection.InsertAsync(genre);
                    }
                }
                return resp.OrderBy(x => x.Name).ToList();
            }
            catch (Exception)
            {
                return new List<NameValuePair>();
            }
        }
        /// <summary>
        /// Loads music levels; failure gives an empty list.
        /// </summary>
        public static async Task<List<NameValuePair>> GetMusicLevels()
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetMusicLevels");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<NameValuePair>>(jsonString);

                return resp;
            }
            catch (Exception)
            {
                return new List<NameValuePair>();
            }
        }
        /// <summary>
        /// Builds a member count label for each group, singular only for one: 1 gives "1 member", 0
        /// gives "0 members", 5 gives "5 members".
        /// </summary>
        public static async Task<List<GroupSummary>> GetClientGroups(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetClientGroups?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<GroupSummary>>(jsonString);
                foreach (var item in resp)
                {
                    item.Details = item.MemberCount.ToString() + " members";
                    if (item.MemberCount == 1)
                    {
                        item.Details = item.MemberCount.ToString() + " member";
                    }
                }

                return resp;
            }
            catch (Exception)
            {
                return new List<GroupSummary>();
            }
        }
        /// <summary>
        /// Maps a network code to an id after trimming and lower-casing: "MTN " gives 1, "vod" 2,
        /// "tgo" 3, and anything else falls back to 1, the same as mtn. Null input throws at Trim.
        /// </summary>
        public static int GetNetworkIdFromCode(string networkCode)
        {
            networkCode = networkCode.Trim().ToLower();
            Int32 netId = 1;
            if (networkCode == "mtn")
            {
                netId = 1;
            }
            else if (networkCode == "vod")
            {
                netId = 2;
            }
            else if (networkCode == "tgo")
            {
                netId = 3;
            }
            return netId;
        }

        /// <summary>
        /// Verifies a mobile money transaction through the backend rather than calling PayStack
        /// directly as GetPayStackMomoResponse does; failure returns a model with Error set.
        /// </summary>
        public static async Task<VerifyPayStackMomo> GetMomoTransactionDetails(string reference)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetMomoTransactionDetails?reference=" + reference);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<VerifyPayStackMomo>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new VerifyPayStackMomo() { Error = true };
            }
        }
        /// <summary>
        /// Verifies a card transaction by its tx_ref through the backend; failure returns a model
        /// with Error set.
        /// </summary>
        public static async Task<VerifyResponseModel> GetCardTransactionDetails(string tx_ref)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetCardTransactionDetails?tx_ref=" + tx_ref);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<VerifyResponseModel>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new VerifyResponseModel() { Error = true };
            }
        }

        /// <summary>
        /// Loads app-wide settings; failure gives a new default model.
        /// </summary>
        public static async Task<AppSettingsModel> GetAppSettings()
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetAppSettings");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<AppSettingsModel>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return new AppSettingsModel();
            }
        }

        /// <summary>
        /// Requests the share link for the running platform; on anything other than iOS or Android
        /// the type is sent empty. The body must be a JSON string, and any failure gives null.
        /// </summary>
        public static async Task<string> GetAppShareLink()
        {
            try
            {
                Init();
                string type = string.Empty;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    type = "ios";
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    type = "android";
                }
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetAppShareLink?type=" + type);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(jsonString);
                return resp;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike its siblings this rethrows, so network and parse errors reach the caller.
        /// </summary>
        public static async Task<ApiResponse> GetUserCountryCode(Guid clientId)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetUserCountryCode?clientId=" + clientId.ToString());
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;

            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Email, message and title are appended as they are, without escaping; any failure gives
        /// null.
        /// </summary>
        public static async Task<ApiResponse> SendQuickEmail(string email, string message, string title)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/SendQuickEmail?email=" + email + "&message=" + message + "&title=" + title);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return resp;

            }
            catch (Exception)
            {
                return null;
            }

        }
        /// <summary>
        /// Loads mail server settings; failure gives a new default model.
        /// </summary>
        public static async Task<MailServerSettingsModel> GetMailServerSettings()
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetMailServerSettings");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<MailServerSettingsModel>(jsonString);
                return resp;

            }
            catch (Exception)
            {
                return new MailServerSettingsModel();
            }

        }
        /// <summary>
        /// Loads the list of app users; failure gives an empty list.
        /// </summary>
        public static async Task<List<AppUser>> GetAppUsers()
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/GetAppUsers");
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                List<AppUser> list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AppUser>>(jsonString);
                return list;
            }
            catch (Exception)
            {
                return new List<AppUser>();
            }

        }
        /// <summary>
        /// Checks whether a username is taken, escaping it first; failure gives a bare ApiResponse.
        /// </summary>
        public static async Task<ApiResponse> UsernameExists(string username)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/UsernameExists?username=" + Uri.EscapeDataString(username));
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                ApiResponse response = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return response;
            }
            catch (Exception)
            {
                return new ApiResponse();
            }

        }
        /// <summary>
        /// Checks whether a phone number is taken; the number is appended without escaping, and
        /// failure gives a bare ApiResponse.
        /// </summary>
        public static async Task<ApiResponse> PhoneExists(string phone)
        {
            try
            {
                Init();
                HttpResponseMessage httpResponse = await _client.GetAsync(_client.BaseAddress?.ToString() + "/api/App/PhoneExists?phone=" + phone);
                var jsonString = httpResponse.Content.ReadAsStringAsync().Result;
                ApiResponse response = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return response;
            }
            catch (Exception)
            {
                return new ApiResponse();
            }

        }

        /// <summary>
        /// Sends an SMS through the gateway at App.SMSBaseUrl with its own client, using the key
        /// and sender id from App. Returns null on success and the exception's message on failure,
        /// so a null result means the send went through.
        /// </summary>
        public static async Task<string> SendSMS(string recipeints, string message, string branchId = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(App.SMSBaseUrl);
                    string apiKey = App.SMSApi;
                    string senderId = App.SMSHeader;
                    string relativeUrl = "/smsapi?key=" + apiKey + "&to=" + recipeints + "&msg=" + message + "&sender_id=" + senderId;
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    string requestUri = client.BaseAddress?.ToString() + relativeUrl;
                    // GetStringAsync throws on a non-success status, so the next line runs only
                    // after the gateway answered with a 2xx reply.
                    await client.GetStringAsync(requestUri);
                    // LogSmS is async void, so logging starts in the background and SendSMS
                    // returns without waiting for it.
                    LogSmS(recipeints, message);
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return ex.Message;
            }
        }

        /// <summary>
        /// Posts a new account; failure returns Error with the exception message.
        /// </summary>
        public static async Task<ApiResponse> SignUp(SignUpModel model)
        {
            try
            {
                Init();

                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/SignUp", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                ApiResponse apiResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return apiResponse;

            }
            catch (Exception ex)
            {
                return new ApiResponse() { Message = ex.Message, Error = true };
            }
        }

        /// <summary>
        /// Posts redemption marks; the catch rethrows, so any failure reaches the caller.
        /// </summary>
        public static async Task<ApiResponse> MarkAsRedeemed(MarkSalesAsRedeemed model)
        {
            try
            {
                Init();
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/MarkAsRedeemed", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                ApiResponse apiResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return apiResponse;
            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Wraps the text in a CommentModel for the score and user and posts it; failure returns
        /// Error with the exception message.
        /// </summary>
        public static async Task<ApiResponse> AddComment(Guid scoreId, Guid userId, string comment)
        {
            try
            {
                Init();
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(new CommentModel() { ClientId = userId, Message = comment, ScoreId = scoreId });
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/AddComment", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                ApiResponse apiResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);
                return apiResponse;

            }
            catch (Exception ex)
            {
                return new ApiResponse() { Message = ex.Message, Error = true };
            }
        }

        /// <summary>
        /// Records a sent message on the backend with IsSent true; SendSMS passes no clientId, so
        /// it stays null. Being async void, its exceptions are caught here and only reach the
        /// console.
        /// </summary>
        private static async void LogSmS(string sendTo, string message, string clientId = null)
        {
            try
            {
                Init();
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(new AppSmsModel() { Message = message, ClientId = clientId, Phone = sendTo, IsSent = true });
                HttpResponseMessage response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/LogSMS", new StringContent(json, Encoding.UTF8, "application/json"));
                var jsonString = response.Content.ReadAsStringAsync().Result;
                ApiResponse apiResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(jsonString);

            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
        }

        /// <summary>
        /// Needs App.IsGhanaUser to hold a value, normally set by IsGhanaianUser; while it is null,
        /// .Value throws InvalidOperationException to the caller.
        /// </summary>
        public static string GetCurrencySymbol()
        {
            if (App.IsGhanaUser.Value)
            {
                return "GHS";
            }
            return "USD";
        }
        /// <summary>
        /// Builds Mobile Money (1) and Card (2), then filters by App.IsGhanaUser: Ghanaian users
        /// get only Mobile Money, others only Card, and both stay while the flag is unknown.
        /// </summary>
        public static List<NameValuePair> GetPaymentMethods()
        {
            List<NameValuePair> pays = new List<NameValuePair>();
            pays.Add(new NameValuePair()
            {
                Name = "Mobile Money",
                Id = 1
            });
            pays.Add(new NameValuePair()
            {
                Name = "Card",
                Id = 2
            });

            if (App.IsGhanaUser.HasValue && App.IsGhanaUser.Value)
            {
                pays = pays.Where(x => x.Id == 1).ToList();
            }
            else if (App.IsGhanaUser.HasValue && App.IsGhanaUser.Value == false)
            {
                pays = pays.Where(x => x.Id == 2).ToList();
            }

            return pays;
        }

        /// <summary>
        /// Deletes every file in the ElnoVik folder under GetBasePath whose name does not start
        /// with "ENC_"; any error, a missing folder included, is swallowed.
        /// </summary>
        public static void DeleteUnwantedFiles()
        {

            try
            {
                string[] files = Directory.GetFiles(Utils.GetBasePath() + "/ElnoVik/");
                foreach (var item in files)
                {
                    string name = System.IO.Path.GetFileName(item);
                    // StartsWith compares case-sensitively, so a file named "enc_x" would be
                    // deleted.
                    if (!name.StartsWith("ENC_"))
                    {
                        // Only the name is passed; DeleteFile rebuilds the same folder path from
                        // it.
                        DeleteFile(name);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Deletes a named file from the ElnoVik folder if it exists; errors are ignored.
        /// </summary>
        public static void DeleteFile(string fileName)
        {
            try
            {
                string path = Utils.GetBasePath() + "/ElnoVik/" + fileName;
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Chooses the storage root: the documents path on iOS and external storage on Android. Any
        /// other platform returns an empty string, so callers then build paths starting with
        /// "/ElnoVik/".
        /// </summary>
        public static string GetBasePath()
        {
            string path = string.Empty;
            if (Device.RuntimePlatform == Device.iOS)
            {
                path = XamEncDec.GetDocumentsPath();
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                path = CrossXamarinFileEncryptorDecryptor.Current.GetAndroidExternalStoragePath();
            }
            return path;
        }



        /// <summary>
        /// Checks storage write permission and requests it if missing, then does the same for read.
        /// Only the write status is returned, so a denied read request is not reported; exceptions
        /// give Unknown.
        /// </summary>
        public static async Task<PermissionStatus> GetStoragePermission()
        {
            try
            {
                var wpStatus = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
                if (wpStatus != PermissionStatus.Granted)
                {
                    wpStatus = await Permissions.RequestAsync<Permissions.StorageWrite>();
                }

                var rpStatus = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                if (rpStatus != PermissionStatus.Granted)
                {
                    await Permissions.RequestAsync<Permissions.StorageRead>();
                }

                return wpStatus;
            }
            catch (Exception)
            {
                return PermissionStatus.Unknown;
            }
        }
        /// <summary>
        /// Checks camera permission, requests it when not granted, and returns the final status, or
        /// Unknown if anything throws.
        /// </summary>
        public static async Task<PermissionStatus> GetCameraPermission()
        {
            try
            {
                var myStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();

                if (myStatus != PermissionStatus.Granted)
                {
                    myStatus = await Permissions.RequestAsync<Permissions.Camera>();
                }
                return myStatus;
            }
            catch (Exception)
            {
                return PermissionStatus.Unknown;
            }

        }
    }
}
