/*
 * Runs the checkout page for buying a score. The constructor takes the passed score and the
 * current user, works out the discount and the total due, fills the price labels and loads the
 * payment methods into the picker. The continue handler needs a method to be picked first. It then
 * pushes a modal payment page, MomoPay when the method Id is 1 and the card page otherwise, and
 * hands it an order for the total along with the purchase and the score.
 */
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetStaffForSelf : ContentPage
    {
        public List<SubscribtionTypeModel> SubscriptionTypes { get; set; }
        public List<NameValuePair> PaymentMethods { get; set; }
        public ScoreModel Score { get; set; }
        public PurchaseModel Purchase { get; set; }
        public GetStaffForSelf(ScoreModel score)
        {
            InitializeComponent();
            Score = score;
            BindingContext = score;
            Purchase = new PurchaseModel
            {
                ClientId = App.CurrentUser.UserId,
                Discount = score.PriceId == 1 ? 0 : Utils.ComputeScoreDiscount(score.PriceWithoutCcy, App.CurrentUser)
            };
            PriceTxt.Text = score.Price_str.Replace("GHS", "");
            DiscountTxt.Text = Purchase.Discount.ToString("N2");
            // The total is the plain price minus the discount, for example 50.00 less 5.00 gives
            // 45.00. It is shown with the currency symbol and two decimals.
            Purchase.TotalAmtDue = score.PriceWithoutCcy - Purchase.Discount;
            TotalAmtTxt.Text = Utils.GetCurrencySymbol() + Purchase.TotalAmtDue.ToString("N2");
            SubscriptionTypes = App.SubscriptionTypes;
            if (Purchase.TotalAmtDue > 10m)
            {
                PaymentMethods = Utils.GetPaymentMethods();
            }
            else
            {
                PaymentMethods = Utils.GetPaymentMethods();
            }
            PayByPicker.ItemsSource = PaymentMethods;
        }

        private async void ContinuBtn_Clicked(object sender, EventArgs e)
        {
            // A SelectedIndex of -1 means no method is picked, so the page shows an alert and
            // stops.
            if (PayByPicker.SelectedIndex == -1)
            {
                await DisplayAlert("Info", "Indicate your payment method", "OK");
                return;
            }
            var method = PayByPicker.SelectedItem as NameValuePair;
            var orderModel = new PaymentOrder { Narration = "Score Payment", TotalAmt = Purchase.TotalAmtDue };
            // Both pages get the same order, purchase and score, so only the method Id decides
            // which page opens.
            if (method.Id == 1)
            {
                await Navigation.PushModalAsync(new MomoPay(orderModel, null, _purchase: Purchase, _score: Score));
            }
            else
            {
                await Navigation.PushModalAsync(new Views.CardPayment.AddCardPage(orderModel, null, _purchase: Purchase, _score: Score));
            }
        }
    }
}
