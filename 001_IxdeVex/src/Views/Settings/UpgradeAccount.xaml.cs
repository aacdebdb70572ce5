/*
 * Lets the signed-in user choose another subscription package, shows what it costs over their
 * current one, and passes a prepared upgrade payment to a mobile-money or card page. The
 * constructor starts InitPage without awaiting it; InitPage fills the labels and the picker from
 * App's current user and subscription profile. Each picker change recomputes TotalAmountDue, and
 * the pay button reads that same field into both the order and the payment model, so the amount
 * shown matches the amount sent.
 */
using IxdeVex.Views.CardPayment;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpgradeAccount : ContentPage
    {
        /// <summary>
        /// Filled by its own GetSubscriberTypes call in InitPage and only used there to look up
        /// package names for the picker.
        /// </summary>
        public List<SubscribtionTypeModel> Packages { get; set; }
        public List<NameValuePair> AvailablePackages { get; set; }
        /// <summary>
        /// Fetched separately from Packages; the picker handler uses it for prices of both the
        /// current and the selected package.
        /// </summary>
        public List<SubscribtionTypeModel> AllSubscriptionTypes { get; set; }
        /// <summary>
        /// Stays 0 until the picker's selection handler runs.
        /// </summary>
        public decimal TotalAmountDue { get; set; }
        public UpgradeAccount()
        {
            InitializeComponent();
            Packages = new List<SubscribtionTypeModel>();
            AllSubscriptionTypes = new List<SubscribtionTypeModel>();
            TotalAmountDue = 0M;
            // InitPage is async void, so the constructor returns before the lists and picker items
            // are loaded.
            InitPage();
        }

        private async void InitPage()
        {
            msg.Text = "Current subscription: " +
                Utils.GetSubsctiberTypeName(App.CurrentUser.SubscriberTypeId);

            if (App.CurrentSubscriptionProfile.Expiry.HasValue)
            {
                expiry.Text = "Expires on: " +
                    App.CurrentSubscriptionProfile.Expiry.Value.ToString("dd/MMM/yyyy");
            }

            Packages = await Utils.GetSubscriberTypes();
            AllSubscriptionTypes = await Utils.GetSubscriberTypes();

            AvailablePackages = new List<NameValuePair>();

            // Type 2 is offered packages 3 and 4, type 3 only package 4, and any other type gets
            // an empty list.
            if (App.CurrentUser.SubscriberTypeId == 2)
            {
                AvailablePackages.Add(new NameValuePair
                {
                    Id = 3,
                    Name = Packages.FirstOrDefault(x => x.Id == 3).Name
                });
                AvailablePackages.Add(new NameValuePair
                {
                    Id = 4,
                    Name = Packages.FirstOrDefault(x => x.Id == 4).Name
                });
            }
            else if (App.CurrentUser.SubscriberTypeId == 3)
            {
                AvailablePackages.Add(new NameValuePair
                {
                    Id = 4,
                    Name = Packages.FirstOrDefault(x => x.Id == 4).Name
                });
            }

            picker.ItemsSource = AvailablePackages;
        }

        private async void PayBtn_Clicked(object sender, EventArgs e)
        {
            // The connection check runs before the selection check, so a tap with nothing picked
            // still shows the alert when offline.
            if (!App.IsConnected())
            {
                await DisplayAlert("Error", "No connection to server", "OK");
                return;
            }

            var selectedPickerItem = picker.SelectedItem as NameValuePair;
            if (selectedPickerItem == null)
            {
                return;
            }

            // Id and TransReference are new Guids on every tap, so each press builds a distinct
            // payment reference.
            UpdateClientSubscriptionModel model = new UpdateClientSubscriptionModel
            {
                AmountPaid = TotalAmountDue,
                ClientId = App.CurrentUser.UserId,
                CreatedDate = DateTime.Now,
                DebitPhoneNumber = null,
                Id = Guid.NewGuid(),
                NetworkId = 1,
                PaidBy = App.IsGhanaUser.Value ? "MOMO" : "CARD",
                SubscriptionTypeId = selectedPickerItem.Id,
                TransReference = Guid.NewGuid().ToString(),
                IsDollarPayment = !App.IsGhanaUser.Value,
                SelectedPackageId = selectedPickerItem.Id
            };

            PaymentOrder order = new PaymentOrder
            {
                Narration = "Account Upgrade",
                TotalAmt = TotalAmountDue
            };

            // Both pages receive the same order and model; only the payment page differs by
            // region.
            if (App.IsGhanaUser.Value)
            {
                await Navigation.PushModalAsync(new MomoPay(order,
                    null, null, null, false, null, false, null, true, model));
            }
            else
            {
                await Navigation.PushModalAsync(new AddCardPage(order,
                    null, null, null, false, null, false, null, true, model));
            }
        }

        private void picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            NameValuePair selectedPackage = picker.SelectedItem as NameValuePair;
            
            decimal amountDue = 0M;

            var currentPackageType = AllSubscriptionTypes.FirstOrDefault(x => x.Id ==
                App.CurrentUser.SubscriberTypeId);

            var selectedPackageType = AllSubscriptionTypes.FirstOrDefault(x => x.Id ==
                 selectedPackage.Id);

            // Users in Ghana pay the difference in Price, others the difference in USD; e.g.
            // selected 150 minus current 100 gives 50.
            if (App.IsGhanaUser.Value)
            {
                amountDue = selectedPackageType.Price - currentPackageType.Price;
            }
            else
            {
                amountDue = selectedPackageType.USD - currentPackageType.USD;
            }

            TotalAmountDue = amountDue;

            // N2 gives two decimals, so 50 shows as "50.00" after the currency symbol.
            amtDueTxt.Text = "Amount Due: " + Utils.GetCurrencySymbol() + " " +
                amountDue.ToString("N2");
        }
    }
}
