/*
 * Xamarin.Forms page for renewing the current user's subscription. The constructor shows the
 * expiry date and starts loading subscriber types without waiting for them. Picking a month count
 * computes AmountDue from the user's subscriber type, using the local price or the USD price. The
 * pay button wraps that amount in an update model and a payment order, then opens a mobile-money
 * or card page modally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RenewSubsciption : ContentPage
    {
        public List<SubscribtionTypeModel> AllSubscriptionTypes { get; set; }
        public decimal AmountDue { get; set; }
        public RenewSubsciption()
        {
            InitializeComponent();
            expiry.Text = App.HasSubscriptionExpired ? "Expired on " + App.CurrentSubscriptionProfile.Expiry.Value.ToString("dd/MMM/yyyy") : "Expires on: " + App.CurrentSubscriptionProfile.Expiry.Value.ToString("dd/MMM/yyyy");
            // Starts empty, so a month picked before loading finishes finds no matching type and
            // leaves the total unchanged.
            AllSubscriptionTypes = new List<SubscribtionTypeModel>();
            InitPage();
        }

        /// <summary>
        /// The constructor cannot await this, so the list is replaced only when GetSubscriberTypes
        /// completes.
        /// </summary>
        private async void InitPage()
        {
            AllSubscriptionTypes = await Utils.GetSubscriberTypes();
        }
        private void MonthsPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (MonthsPicker.SelectedItem == null)
                return;
            // Picker items are month counts held as strings.
            var months = int.Parse(MonthsPicker.SelectedItem as string);
            var subscribtionTypeModel = AllSubscriptionTypes?.FirstOrDefault(x => x.Id == App.CurrentUser.SubscriberTypeId);
            if (subscribtionTypeModel == null)
                return;
            // For example, 3 months at a Price of 50 gives an AmountDue of 150.
            AmountDue = App.IsGhanaUser.Value ? months * subscribtionTypeModel.Price : months * subscribtionTypeModel.USD;
            amtDueTxt.Text = "Amount Due: " + Utils.GetCurrencySymbol() + AmountDue.ToString("N2");
        }

        private async void PayBtn_Clicked(object sender, EventArgs e)
        {
            if (!App.IsConnected())
            {
                await DisplayAlert("Error", "No connection to server", "OK");
                return;
            }
            // AmountDue keeps its last computed value, which is 0 if no subscriber type has
            // matched yet.
            if (MonthsPicker.SelectedItem == null)
            {
                await DisplayAlert("Error", "Select the number of months", "OK");
                return;
            }
            // Id and TransReference each get their own new Guid.
            var model = new UpdateClientSubscriptionModel
            {
                AmountPaid = AmountDue,
                ClientId = App.CurrentUser.UserId,
                CreatedDate = DateTime.Now,
                DebitPhoneNumber = string.Empty,
                Id = Guid.NewGuid(),
                NetworkId = 1,
                PaidBy = App.IsGhanaUser.Value ? "MOMO" : "CARD",
                SubscriptionTypeId = App.CurrentSubscriptionProfile.Id,
                TransReference = Guid.NewGuid().ToString(),
                NumberOfMonths = int.Parse(MonthsPicker.SelectedItem as string),
                IsDollarPayment = !App.IsGhanaUser.Value
            };
            var paymentOrder = new PaymentOrder
            {
                Narration = "Account Renewal",
                TotalAmt = AmountDue
            };
            // Both pages receive the same order and model. Only the payment method differs.
            if (App.IsGhanaUser.Value)
            {
                await Navigation.PushModalAsync(new MomoPay(paymentOrder, null, null, null, false, null, true, model, false, null));
            }
            else
            {
                await Navigation.PushModalAsync(new CardPayment.AddCardPage(paymentOrder, null, null, null, false, null, true, model, false, null));
            }
        }
    }
}
