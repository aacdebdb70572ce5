/*
 * Confirms a score purchase for a set of group beneficiaries, showing the summed price, discount
 * and amount due, then either posts a free group purchase to the API or opens a GiftMomoPay or
 * GiftCardPay page. The constructor stores the score and beneficiaries before InitPage fills the
 * picker, grid and totals. When continue is tapped, the handler branches on Score.PriceId. The
 * static HttpClient is shared by all instances and configured by Init before the first post.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using IxdeVex.Views.GiftPayments;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmGroupPurchase : ContentPage
    {
        /// <summary>
        /// Shared by every page instance, so its base address and headers are set once by Init
        /// rather than per request.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// Read once when the class is first used, so later changes to App.ApiUrl are not seen
        /// here.
        /// </summary>
        private static readonly string ApiUrl = App.ApiUrl;
        public List<NameValuePair> PaymentMethods { get; set; }
        public ObservableCollection<GroupSummary> Beneficiaries { get; set; }
        public ScoreModel Score { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Discount { get; set; }
        public decimal AmountDue { get; set; }
        /// <summary>
        /// InitializeComponent must run first because scoreTitle and the other named controls only
        /// exist after it.
        /// </summary>
        public ConfirmGroupPurchase(ObservableCollection<GroupSummary> _beneficiaries, ScoreModel _score)
        {
            InitializeComponent();

            scoreTitle.Text = _score.Title;
            PaymentMethods = new List<NameValuePair>();
            Score = _score;
            Beneficiaries = _beneficiaries;
            
            // InitPage depends on Score and Beneficiaries, so it is called after both are
            // assigned.
            InitPage();
        }
        private void InitPage()
        {
            PaymentMethods = Utils.GetPaymentMethods();

            PayByPicker.ItemsSource = PaymentMethods;

            dataGrid.ItemsSource = Beneficiaries;
            // The totals properties raise no change notifications, so their values are also
            // written straight into the labels below.
            BindingContext = this;
            // Example: prices 10 and 10 with discounts 2 and 0 give SubTotal 20, Discount 2 and
            // AmountDue 18, shown as 18.00 by the N2 format.
            SubTotal = Beneficiaries.Sum(x => x.Price);
            Discount = Beneficiaries.Sum(x => x.Discount);
            AmountDue = SubTotal - Discount;

            subTotalTxt.Text = SubTotal.ToString("N2");
            discountTxt.Text = Discount.ToString("N2");
            totalAmtDue.Text = AmountDue.ToString("N2");
            // PriceId 1 is the free case, which continueBtn_Clicked handles without a payment
            // method, so the picker is hidden.
            if (Score.PriceId == 1)
            {
                PayByPicker.IsVisible = false;
            }
        }

        public static void Init()
        {
            // The null check makes Init idempotent, and Basic auth uses App.AuthHash as the
            // credential.
            if (_client.BaseAddress == null)
            {
                _client.BaseAddress = new Uri(ApiUrl);
                _client.DefaultRequestHeaders.Accept.Clear();
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", App.AuthHash);
            }
        }
        private async void continueBtn_Clicked(object sender, EventArgs e)
        {
            try
            {

                if (!App.IsConnected())
                {
                    await DisplayAlert("Connection failure", "COnnection to server failed", "OK");
                    return;
                }
                if (Score.PriceId == 1)
                {
                    //get score for groups for free
                    UserDialogs.Instance.ShowLoading("posting to server, please wait...", MaskType.Black);

                    // Holds the loading overlay for two seconds before the request is sent.
                    await Task.Delay(2000);

                    // The free gift carries zero amounts, no card or network details, PaidBy
                    // "Free", and GiftBy set to the current user.
                    var purchase = new ScorePurchaseModel
                    {
                        AmountDue = 0m,
                        CardName = null,
                        CardNumber = null,
                        CardType = "",
                        CCV = null,
                        CreatedDate = DateTime.Now,
                        DebitNumber = null,
                        Expiry = null,
                        HumanRecordingIncluded = false,
                        Id = Guid.NewGuid(),
                        IsGift = true,
                        LyricsIncluded = false,
                        NetworkId = null,
                        PaidBy ="Free",
                        Price = 0m,
                        ScoreId = Score.ScoreId,
                        SolfaIncluded = false,
                        StaffIncluded = true,
                        TransReference = Guid.NewGuid().ToString(),
                        Redeemed = false,
                        GiftBy = App.CurrentUser.UserId,
                        GroupIds = new List<Guid>(),
                    };

                    // One GroupId per beneficiary, in grid order, with no removal of repeats.
                    foreach (var b in Beneficiaries)
                    {
                        purchase.GroupIds.Add(b.GroupId);
                    }
                    // Must run before BaseAddress is used to build the request URL.
                    Init();
                    var requestBody = JsonConvert.SerializeObject(purchase);
                    //send request
                    var response = await _client.PostAsync(_client.BaseAddress + "/api/App/AddGroupPurchase", new StringContent(requestBody, Encoding.UTF8, "application/json"));
                    var resStr = response.Content.ReadAsStringAsync().Result;
                    var responseModel = JsonConvert.DeserializeObject<ApiResponse>(resStr);

                    UserDialogs.Instance.HideLoading();
                    // The ApiResponse Error flag decides the outcome; on error the message is
                    // shown and the page stays open.
                    if (responseModel.Error)
                    {
                        await DisplayAlert("Error", responseModel.Message, "OK");
                        return;
                    }
                    await DisplayAlert("Success", "Thanks for the purchase, all beneficiaries have been notified by SMS", "OK");
                    // On success the bottom navigation page is pushed modally with 0 as its
                    // argument.
                    await Navigation.PushModalAsync(new NavigationPage(new Views.BottomNav.BottomNavigationPage(0)));
                    return;

                }

                if(PayByPicker.SelectedIndex == -1 && Score.PriceId > 1)
                {
                    await DisplayAlert("Pay by", "Please indicate payment method", "OK");
                    return;
                }

                // Id 1 opens GiftMomoPay and Id 2 opens GiftCardPay, both given AmountDue, Score
                // and Beneficiaries; any other Id does nothing.
                var optionSelected = (PayByPicker.SelectedItem as NameValuePair);
                if (optionSelected.Id == 1)
                {
                    await Navigation.PushModalAsync(new NavigationPage(new GiftMomoPay(AmountDue, null, Score, false, true, Beneficiaries)));

                }
                else if (optionSelected.Id == 2)
                {
                    await Navigation.PushModalAsync(new NavigationPage(new GiftCardPay(AmountDue, null, Score, false, true, Beneficiaries)));

                }
            }
            catch(Exception ex)
            {
                // Hides any loading overlay left by the free path before the exception message is
                // shown.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", ex.Message, "OK");
            }    
        }
    }
}
