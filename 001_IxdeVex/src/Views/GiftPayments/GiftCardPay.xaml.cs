/*
 * Runs a card-paid gift purchase of a score, either for individual users or for groups. The
 * constructor stores the amount, the beneficiaries and the mode flags, creates a fresh transaction
 * reference, and starts InitPage. InitPage asks FlutterApiHelper to start a card transaction and
 * loads the returned payment link into the page's web view. WaitForPayment then checks that
 * reference every five seconds until it reports successful or 200 attempts pass, and copies the
 * masked card details into the page's properties. OfferValue then posts the purchase records
 * through a shared static HttpClient that Init sets up once.
 */
using IxdeVex.Views.BottomNav;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.GiftPayments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiftCardPay : ContentPage
    {
        /// <summary>
        /// Shared by every instance of the page; Init sets its base address and headers once, so
        /// every later request reuses those settings.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient();
        public ObservableCollection<AppUser> IndividualBeneficiaries { get; set; }
        public ObservableCollection<GroupSummary> Groups { get; set; }
        public ScoreModel Score { get; set; }
        public bool IsIndividualUsers { get; set; }
        public bool IsGroups { get; set; }
        public decimal TotalAmtDue { get; set; }
        public string TransRef { get; set; }
        public string CardName { get; set; }
        public string CardNumber { get; set; }
        public string CardExpiry { get; set; }
        public string CCV { get; set; }
        public string CardType { get; set; }

        private static readonly string ApiUrl = App.ApiUrl;

        /// <summary>
        /// The optional arguments pick the mode: individualUsers with _individualBeneficiaries, or
        /// groups with _groups. Score is needed in either mode because both purchase requests read
        /// its ScoreId. An exception during setup is caught and not reported here.
        /// </summary>
        public GiftCardPay(decimal _totalAmtDue, ObservableCollection<AppUser> _individualBeneficiaries = null, ScoreModel score = null, bool individualUsers = false, bool groups = false, ObservableCollection<GroupSummary> _groups = null)
        {
            try
            {
                InitializeComponent();
                this.IndividualBeneficiaries = _individualBeneficiaries;
                this.Score = score;
                this.IsIndividualUsers = individualUsers;
                this.Groups = _groups;
                this.IsGroups = groups;
                this.TotalAmtDue = _totalAmtDue;
                // The same GUID string is sent as tx_ref when the payment starts and is the key
                // WaitForPayment checks, so it ties the card charge to every purchase record
                // posted later.
                this.TransRef = Guid.NewGuid().ToString();
                // InitPage is async void, so the constructor returns before the payment link
                // arrives.
                InitPage();
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Counts status checks; WaitForPayment resets it to zero and gives up at 200.
        /// </summary>
        public int ResponsAttempts { get; set; }


        private async void InitPage()
        {
            try
            {
                ResponsAttempts = 0;
                // When the user has no email, Utils.GenerateRandomEmail builds one from the
                // username so the customer record still carries an email.
                var customer = new FlutterCustomer
                {
                    email = !string.IsNullOrEmpty(App.CurrentUser.Email) ? App.CurrentUser.Email : Utils.GenerateRandomEmail(App.CurrentUser.Username),
                    name = App.CurrentUser.Username,
                    phonenumber = App.CurrentUser.Phone,
                };


                var c = new Customizations
                {
                    description = "",
                    title = "ElnoVik Payments",
                    logo = App.ApiUrl + "Images/logo.png"
                };


                // The currency is GHS for Ghana users and USD otherwise, and the amount is the
                // decimal's ToString text. The redirect URL points at the API, and this page
                // learns of completion by checking TransRef.
                var response = await FlutterApiHelper.InitiateTransaction(new InitiateCardPaymentModel { tx_ref = TransRef, amount = TotalAmtDue.ToString(), currency = App.IsGhanaUser.Value ? "GHS" : "USD", payment_options = "card", redirect_url = App.ApiUrl + "Payments/CardPaymentCompleted/", customer = customer, customizations = c });

                if (response != null)
                {
                    // Only a non-empty link is loaded; without one the web view keeps its current
                    // source, yet the status checks still start below.
                    if (!string.IsNullOrEmpty(response.data.link))
                    {
                        webView.Source = response.data.link;
                    }
                }

                await Task.Delay(5000);

                // Not awaited: WaitForPayment is async void, so exceptions thrown inside it do not
                // reach this catch block.
                WaitForPayment();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Configures the shared client only while BaseAddress is null, so after the first call
        /// every later call does nothing. The Basic authorization uses App.AuthHash as it reads at
        /// that first call.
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

        private async void WaitForPayment()
        {
            ResponsAttempts = 0;
            // Each pass waits five seconds before checking, so 200 attempts take about 1,000
            // seconds (roughly 16.7 minutes) before the timeout alert.
            while (true)
            {
                if (ResponsAttempts >= 200)
                {
                    await DisplayAlert("Timeout", "Transaction timeout", "OK");
                    break;
                }

                await Task.Delay(5000);
                var response = await Utils.GetCardTransactionDetails(TransRef);
                // An error response and any status other than "successful" both just count as one
                // attempt; only "successful" leaves the loop through the purchase step.
                if (!response.Error)
                {
                    if (response.data.status == "successful")
                    {
                        this.CardName = $"{response.data.customer.name}, {response.data.customer.email}";
                        // Keeps only the first six and last four digits, giving a form such as
                        // 123456****7890.
                        this.CardNumber = $"{response.data.card.first_6digits}****{response.data.card.last_4digits}";
                        CardType = response.data.card.type;
                        CardExpiry = response.data.card.expiry;
                        // Purchases are recorded only after the payment is confirmed, and the loop
                        // ends whatever their outcome.
                        await OfferValue();
                        break;
                    }
                }

                ResponsAttempts++;
            }
        }

        private async Task OfferValue()
        {
            try
            {
                // Individual mode wins when both flags are set; with neither flag set, nothing is
                // posted.
                if (IsIndividualUsers)
                {
                    await IndividualPurchases();
                }
                else if (IsGroups)
                {
                    await ProcessGroupPurchases();
                }
            }
            catch (Exception ex)
            {
                // Hides a loading indicator that a failed request left showing before the message
                // appears.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        public async Task ProcessGroupPurchases()
        {
            if (IsGroups)
            {
                UserDialogs.Instance.ShowLoading("Processing, please wait...", MaskType.Gradient);
                await Task.Delay(2000);

                // A single request covers all groups. AmountDue is the full total, Price comes
                // from Score, and ClientId and PurchasedFor are left unset.
                var request = new ScorePurchaseModel
                {
                    AmountDue = TotalAmtDue,
                    CardName = this.CardName,
                    CardNumber = this.CardNumber,
                    CardType = CardType,
                    CCV = CCV,
                    CreatedDate = DateTime.Now,
                    DebitNumber = null,
                    Expiry = CardExpiry,
                    HumanRecordingIncluded = false,
                    Id = Guid.NewGuid(),
                    IsGift = true,
                    LyricsIncluded = false,
                    NetworkId = null,
                    PaidBy = "Card",
                    Price = Score.PriceWithoutCcy,
                    ScoreId = Score.ScoreId,
                    SolfaIncluded = false,
                    StaffIncluded = true,
                    TransReference = TransRef,
                    Redeemed = false,
                    GiftBy = App.CurrentUser.UserId,
                    IsDollarPayment = !App.IsGhanaUser.Value,
                    GroupIds = new List<Guid>(),
                };

                // A null Groups throws here, and OfferValue catches it and shows it as an error.
                foreach (var group in Groups)
                {
                    request.GroupIds.Add(group.GroupId);
                }

                Init();
                var json = JsonConvert.SerializeObject(request);

                // The endpoint path is joined to the base address as a string rather than resolved
                // as a relative URI.
                var response = await _client.PostAsync(_client.BaseAddress + "/api/App/AddGroupPurchase", new StringContent(json, Encoding.UTF8, "application/json"));
                var o = JsonConvert.DeserializeObject<ApiResponse>(response.Content.ReadAsStringAsync().Result);
                UserDialogs.Instance.HideLoading();
                // On error the navigation is skipped, so the user stays on this page.
                if (o.Error)
                {
                    await DisplayAlert("Error", o.Message, "OK");
                    return;
                }
                await DisplayAlert("Success", "Thanks for the purchase, all beneficiaries have been notified by SMS", "OK");
                // On success, the bottom navigation page opens at index 0 as a modal.
                await Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));
            }
        }

        public async Task IndividualPurchases()
        {
            if (IsIndividualUsers)
            {
                UserDialogs.Instance.ShowLoading("Processing, please wait...", MaskType.Gradient);
                await Task.Delay(2000);
                // Set by any beneficiary whose post fails; the remaining beneficiaries are still
                // posted.
                var failed = false;
                foreach (var item in IndividualBeneficiaries)
                {
                    // AmountDue is the beneficiary's Subtotal, and Price adds the Discount back.
                    // For example, Subtotal 8 and Discount 2 give Price 10 and AmountDue 8. Every
                    // request shares TransRef, and ClientId and PurchasedFor both name the
                    // recipient.
                    var request = new ScorePurchaseModel
                    {
                        AmountDue = item.Subtotal,
                        CardName = this.CardName,
                        CardNumber = this.CardNumber,
                        CardType = CardType,
                        CCV = CCV,
                        ClientId = item.UserId,
                        CreatedDate = DateTime.Now,
                        DebitNumber = null,
                        Discount = item.Discount,
                        Expiry = CardExpiry,
                        HumanRecordingIncluded = false,
                        Id = Guid.NewGuid(),
                        IsGift = true,
                        LyricsIncluded = false,
                        NetworkId = null,
                        PaidBy = "Card",
                        Price = item.Subtotal + item.Discount,
                        ScoreId = Score.ScoreId,
                        SolfaIncluded = false,
                        StaffIncluded = true,
                        TransReference = TransRef,
                        PurchasedFor = item.UserId,
                        Redeemed = false,
                        GiftBy = App.CurrentUser.UserId,
                        GroupIds = new List<Guid>(),
                        IsDollarPayment = !App.IsGhanaUser.Value,
                    };

                    // Sets up the client only on the first call, so on later passes through the
                    // loop it does nothing.
                    Init();
                    var json = JsonConvert.SerializeObject(request);

                    var response = await _client.PostAsync(_client.BaseAddress + "/api/App/AddPurchase", new StringContent(json, Encoding.UTF8, "application/json"));
                    var o = JsonConvert.DeserializeObject<ApiResponse>(response.Content.ReadAsStringAsync().Result);
                    if (o.Error)
                    {
                        // The loader is hidden at the first error, and each failing beneficiary
                        // shows its own alert.
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Error", o.Message, "OK");
                        failed = true;
                    }
                }
                UserDialogs.Instance.HideLoading();
                // A single failure suppresses the success message and navigation, even though
                // purchases for other beneficiaries may already be recorded.
                if (failed)
                {
                    return;
                }
                await DisplayAlert("Success", "Thanks for the purchase, all beneficiaries have been notified by SMS", "OK");
                await Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));
            }
        }
    }
}
