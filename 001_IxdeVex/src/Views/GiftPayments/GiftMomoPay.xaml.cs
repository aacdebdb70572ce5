/*
 * Runs a mobile-money payment for gifting a score, then records the gift purchases with the app
 * API. The constructor creates one transaction reference, TransRef, and InitiateMomoPay,
 * WaitForTransaction and OfferValue all use it. InitiateMomoPay starts the payment and loads the
 * returned authorization URL into the web view. WaitForTransaction then polls the transaction
 * status by that reference until it succeeds or times out. On success, OfferValue posts one
 * purchase per individual beneficiary and one purchase covering all selected groups, depending on
 * the IsIndividualUsers and IsGroups flags.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.GiftPayments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiftMomoPay : ContentPage
    {
        public ObservableCollection<AppUser> IndividualBeneficiaries { get; set; }
        public ObservableCollection<GroupSummary> Groups { get; set; }
        public ScoreModel Score { get; set; }
        public bool IsIndividualUsers { get; set; }
        public bool IsGroups { get; set; }
        public decimal TotalAmtDue { get; set; }
        public string VodafonePin { get; set; }
        public InitiateMomoPayModel payStackMomoRequestModel { get; set; }
        public int NetworkId { get; set; }
        public string DebitPhoneNumber { get; set; }
        public string TransRef { get; set; }

        /// <summary>
        /// Each page instance gets a fresh GUID reference, so each opening of the page is a
        /// separate payment. InitPage is async void and is not awaited, so the constructor returns
        /// before initiation finishes.
        /// </summary>
        public GiftMomoPay(decimal _totalAmtDue, ObservableCollection<AppUser> _individualBeneficiaries = null, ScoreModel score = null, bool individualUsers = false, bool groups = false, ObservableCollection<GroupSummary> _groups = null)
        {
            InitializeComponent();
            IndividualBeneficiaries = _individualBeneficiaries;
            Score = score;
            IsIndividualUsers = individualUsers;
            IsGroups = groups;
            TotalAmtDue = _totalAmtDue;
            Groups = _groups;
            TransRef = Guid.NewGuid().ToString();
            InitPage();
        }

        private async void InitPage()
        {
            await InitiateMomoPay();
        }

        /// <summary>
        /// One HttpClient is shared by every instance of the page. ApiUrl is read from App.ApiUrl
        /// once, when the static fields initialize.
        /// </summary>
        static readonly HttpClient _client = new HttpClient();
        static readonly string ApiUrl = App.ApiUrl;
        /// <summary>
        /// Configures the shared client only while BaseAddress is still null, so the JSON Accept
        /// header and Basic authorization are set once. Later changes to App.AuthHash are not
        /// picked up.
        /// </summary>
        public static void Init()
        {
            if (_client.BaseAddress == null)
            {
                _client.BaseAddress = new Uri(ApiUrl);
                _client.DefaultRequestHeaders.Accept.Clear();
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", App.AuthHash);
            }
        }

        public int ResponsAttempts { get; set; }

        /// <summary>
        /// Each attempt waits 5 s before querying, and a null or non-success reply counts as an
        /// attempt. So 200 attempts give roughly 200 × 5 = 1000 s, about 16.7 minutes plus request
        /// time, before the timeout alert. The loop ends only on success or timeout.
        /// </summary>
        public async void WaitForTransaction()
        {
            ResponsAttempts = 0;
            while(true)
            {
                if(ResponsAttempts >= 200)
                {
                    await DisplayAlert("Timeout", "Transaction timeout", "OK");
                    break;
                }

                await Task.Delay(5000);
                var resp = await Utils.GetMomoTransactionDetails(TransRef);
                if(resp != null)
                {
                    if(!resp.Error && resp.data.status == "success")
                    {
                        // The debit number is the authorization's bin string followed directly by
                        // its last4 string.
                        DebitPhoneNumber = resp.data.authorization.bin + resp.data.authorization.last4;
                        NetworkId = Utils.GetNetworkIdFromCode(resp.data.authorization.brand);
                        // OfferValue is async void and not awaited, so polling stops here while
                        // the purchases are posted in the background.
                        OfferValue();
                        break;
                    }
                }
                ResponsAttempts++;
            }
        }

        async void OfferValue()
        {
            try
            {
                if (IsIndividualUsers)
                {
                    // A failing beneficiary does not stop the loop. Every beneficiary is still
                    // posted, and each error shows its own alert. Afterwards the method returns,
                    // skipping both the group purchase and the success message.
                    var failed = false;
                    foreach (var item in IndividualBeneficiaries)
                    {
                        var reqModel = new ScorePurchaseModel();
                        reqModel.AmountDue = item.Subtotal;
                        reqModel.CardName = null;
                        reqModel.CardNumber = null;
                        reqModel.CardType = "";
                        reqModel.CCV = null;
                        reqModel.ClientId = item.UserId;
                        reqModel.CreatedDate = DateTime.Now;
                        reqModel.DebitNumber = DebitPhoneNumber;
                        reqModel.Discount = item.Discount;
                        reqModel.Expiry = null;
                        reqModel.HumanRecordingIncluded = false;
                        reqModel.Id = Guid.NewGuid();
                        reqModel.IsGift = true;
                        reqModel.LyricsIncluded = false;
                        reqModel.NetworkId = NetworkId;
                        reqModel.PaidBy = "Momo";
                        // Price adds the discount back onto the subtotal charged. For example, a
                        // subtotal of 40 with a discount of 10 gives AmountDue 40 and Price 50.
                        reqModel.Price = item.Subtotal + item.Discount;
                        reqModel.ScoreId = Score.ScoreId;
                        reqModel.SolfaIncluded = false;
                        reqModel.StaffIncluded = true;
                        reqModel.TransReference = TransRef;
                        reqModel.PurchasedFor = item.UserId;
                        reqModel.Redeemed = false;
                        reqModel.GiftBy = App.CurrentUser.UserId;

                        Init();
                        /* send information to server */
                        string stringData = JsonConvert.SerializeObject(reqModel);
                        var response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/AddPurchase", new StringContent(stringData, Encoding.UTF8, "application/json"));
                        // The call outcome is judged only from the Error flag in the deserialized
                        // body. If deserialization returns null, the resulting exception lands in
                        // the catch below.
                        string result = response.Content.ReadAsStringAsync().Result;

                        var resMsg = JsonConvert.DeserializeObject<ApiResponse>(result);
                        if (resMsg.Error)
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Error", resMsg.Message, "OK");
                            failed = true;
                        }
                    }
                    if (failed)
                    {
                        return;
                    }
                }

                // When both flags are set, this runs only if every individual purchase succeeded.
                // A single request carries all group ids, with AmountDue set to the whole
                // TotalAmtDue and Price set to the score's price without currency.
                if(IsGroups)
                {

                    var reqModel = new ScorePurchaseModel
                    {
                        AmountDue = TotalAmtDue,
                        CardName = null,
                        CardNumber = null,
                        CardType = "",
                        CCV = null,
                        CreatedDate = DateTime.Now,
                        DebitNumber = DebitPhoneNumber,
                        Expiry = null,
                        HumanRecordingIncluded = false,
                        Id = Guid.NewGuid(),
                        IsGift = true,
                        LyricsIncluded = false,
                        NetworkId = NetworkId,
                        PaidBy = "Momo",
                        Price = Score.PriceWithoutCcy,
                        ScoreId = Score.ScoreId,
                        SolfaIncluded = false,
                        StaffIncluded = true,
                        TransReference = TransRef,
                        Redeemed = false,
                        GiftBy = App.CurrentUser.UserId,
                        GroupIds = new List<Guid>()
                    };

                    foreach (var item in Groups)
                    {
                        reqModel.GroupIds.Add(item.GroupId);
                    }
                

                    Init();
                    /* send information to server */
                    string stringData = JsonConvert.SerializeObject(reqModel);
                    var response = await _client.PostAsync(_client.BaseAddress?.ToString() + "/api/App/AddGroupPurchase", new StringContent(stringData, Encoding.UTF8, "application/json"));
                    string result = response.Content.ReadAsStringAsync().Result;

                    var resMsg = JsonConvert.DeserializeObject<ApiResponse>(result);               
                    if (resMsg.Error)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Error", resMsg.Message, "OK");
                        return;
                    }
                }

                // Reached only when neither branch returned, so the success alert also appears if
                // neither flag is set. The bottom navigation page is then pushed modally.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Success", "Thanks for the purchase, all beneficiaries have been notified by SMS", "OK");
                await Navigation.PushModalAsync(new NavigationPage(new Views.BottomNav.BottomNavigationPage(0)));
            }
            catch (Exception ex)
            {
                // Any exception, including one partway through the beneficiary loop, ends the
                // method here, and beneficiaries not yet posted are not recorded.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Shows a loading indicator and waits 2 s before building the request. The amount is sent
        /// in pesewas, the hundredth part of a Ghana cedi, as produced by
        /// Utils.ConvertGhsToPesewas.
        /// </summary>
        public async Task InitiateMomoPay()
        {
            try
            {
                UserDialogs.Instance.ShowLoading("initiating payment", MaskType.Gradient);
                await Task.Delay(2000);
                var amountInPesewas = Utils.ConvertGhsToPesewas(TotalAmtDue);

                Random _ran = new Random();
                payStackMomoRequestModel = new InitiateMomoPayModel()
                {
                    amount = amountInPesewas,
                    currency = "GHS",
                    reference = TransRef,
                    email = (!string.IsNullOrEmpty(App.CurrentUser.Email)) ? App.CurrentUser.Email : _ran.Next(10000000, 99999999).ToString() + "@customer.com",
                    channels = new List<string>() { "mobile_money" },
                    callback_url = App.ApiUrl + "Payments/MoMoPaymentCompleted"
                };

                var response = await PayStackMomoHelper.InitiateTransaction(payStackMomoRequestModel);

                UserDialogs.Instance.HideLoading();
                // If response.data is null, the property access throws and the catch below reports
                // it. Polling starts only after the authorization URL is loaded, and
                // WaitForTransaction is not awaited.
                if (response != null && !string.IsNullOrEmpty(response.data.authorization_url))
                {
                    webView.Source = response.data.authorization_url;
                    WaitForTransaction();
                }
                else
                {
                    await DisplayAlert("Error", "Operation failed, please check your internet connection and try again", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
    }
}
