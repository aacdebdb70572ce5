/*
 * Shows a confirmation page for gifting a score to a collection of beneficiaries, totals their
 * prices and discounts, and lets the user continue to payment. The constructor stores the
 * beneficiaries and score, then InitPage binds the grid and picker, computes the totals and hides
 * the payment picker for PriceId 1. On continue, PriceId 1 posts a zero-priced purchase to the
 * back end for each beneficiary. Otherwise the handler requires a payment method and opens
 * GiftMomoPay or GiftCardPay, passing them AmountDue, the beneficiaries and the score.
 */
using IxdeVex.Views;
using IxdeVex.Views.BottomNav;
using IxdeVex.Views.GiftPayments;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmGiftPurchase : ContentPage
    {
        /// <summary>
        /// Starts empty and is replaced in InitPage by the list from Utils.GetPaymentMethods, which
        /// also becomes the picker's item source.
        /// </summary>
        public List<NameValuePair> PaymentMethods { get; set; }

        public ObservableCollection<AppUser> Beneficiaries { get; set; }
        public ScoreModel Score { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Discount { get; set; }
        public decimal AmountDue { get; set; }

        /// <summary>
        /// Score and Beneficiaries must be assigned before InitPage runs, because InitPage sums the
        /// beneficiaries and reads Score.PriceId.
        /// </summary>
        public ConfirmGiftPurchase(ObservableCollection<AppUser> _beneficiaries, ScoreModel _score)
        {
            InitializeComponent();

            scoreTitle.Text = _score.Title;
            PaymentMethods = new List<NameValuePair>();
            Score = _score;
            Beneficiaries = _beneficiaries;
            InitPage();
        }

        void InitPage()
        {
            PaymentMethods = Utils.GetPaymentMethods();
            PayByPicker.ItemsSource = PaymentMethods;
            dataGrid.ItemsSource = Beneficiaries;
            BindingContext = this;
            // For two beneficiaries priced 10 and 15 with discounts 2 and 0, SubTotal is 25,
            // Discount is 2 and AmountDue is 23, displayed as 23.00 by the N2 format.
            SubTotal = Beneficiaries.Sum(x => x.Price);
            Discount = Beneficiaries.Sum(x => x.Discount);
            AmountDue = SubTotal - Discount;
            subTotalTxt.Text = SubTotal.ToString("N2");
            discountTxt.Text = Discount.ToString("N2");
            totalAmtDue.Text = AmountDue.ToString("N2");

            // PriceId 1 follows the free path in continueBtn_Clicked, so no payment method is
            // asked for.
            if (Score.PriceId == 1)
            {
                PayByPicker.IsVisible = false;
            }
            
        }

        /// <summary>
        /// The try block sends any exception raised in this async void handler to an error alert,
        /// so it does not escape the handler.
        /// </summary>
        async void continueBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (Score.PriceId == 1)
                {
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading("posting to server, please wait...", MaskType.Clear);
                    await Task.Delay(2000);
                    // Posts go out one at a time in collection order. The first error hides the
                    // loader, shows the message and returns, which skips the remaining
                    // beneficiaries. An empty collection posts nothing and goes straight to the
                    // success alert.
                    foreach (var beneficiary in Beneficiaries)
                    {
                        var posted = await Utils.PostPurchaseToBackEnd(new PurchaseModel
                        {
                            CardCVV = null,
                            CardExpDate = null,
                            CardName = null,
                            CardNumber = null,
                            ClientId = beneficiary.UserId,
                            Discount = 0m,
                            IsFree = true,
                            MomoNumber = null,
                            NetworkId = null,
                            PayBy = "Free",
                            Price = 0m,
                            ScoreId = Score.ScoreId,
                            SubscriberType = beneficiary.SubscriberTypeId,
                            TotalAmtDue = 0.00m
                        }, Score, true, false, false, false, true, beneficiary.UserId.ToString());
                        if (posted.Error)
                        {
                            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Error", posted.Message, "OK");
                            return;
                        }
                    }
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Success", "All beneficiaries have been notified by SMS", "OK");
                    // After a free purchase, the handler opens a bottom navigation page, passing
                    // it 0, as a modal.
                    await Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));
                    return;
                }

                // A payment method is required only when PriceId is above 1.
                if (PayByPicker.SelectedIndex == -1 && Score.PriceId > 1)
                {
                    await DisplayAlert("Pay by", "Please indicate payment method", "OK");
                    return;
                }

                var selectedPayMeth = PayByPicker.SelectedItem as NameValuePair;
                // Id 1 opens GiftMomoPay and Id 2 opens GiftCardPay. Any other Id does nothing.
                if (selectedPayMeth.Id == 1)
                {
                    await Navigation.PushModalAsync(new NavigationPage(new GiftMomoPay(AmountDue, Beneficiaries, Score, true, false)));
                }
                else if (selectedPayMeth.Id == 2)
                {
                    await Navigation.PushModalAsync(new NavigationPage(new GiftCardPay(AmountDue, Beneficiaries, Score, true, false)));
                }
              
            }
            catch (Exception error)
            {
                await DisplayAlert("Error", error.Message, "OK");
            }
        }


    }
}
