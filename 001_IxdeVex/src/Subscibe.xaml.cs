/*
 * Shows a page where the user picks one of three subscription packages and a payment method, then
 * opens a payment page with a NewSubscriberModel and a PaymentOrder. The constructor makes the
 * page its own binding context and starts InitPage, which loads the subscription types and fills
 * the three price labels and the payment picker. OnAppearing opens a SQLite connection and copies
 * App.IsGhanaUser into a static flag, which the click handler later reads to pick the card amount.
 * Both InitPage and the click handler stop and show a no-connection page when App.IsConnected
 * returns false.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SQLite;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Subscibe : ContentPage
    {
        /// <summary>
        /// Static, so every instance shares one connection, and it is replaced each time any
        /// instance appears.
        /// </summary>
        private static SQLiteAsyncConnection _connection;
        private NewSubscriberModel _subscribtion;
        #region properties
        public List<SubscribtionTypeModel> SubscriptionTypes { get; set; }

        public List<NameValuePair> PaymentMethods { get; set; }

        public string SubscriberType { get; set; }

        public static bool IsGhanaUser { get; set; }
        #endregion

        #region Overiding events
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _connection = DependencyService.Get<ISQLiteDb>().GetConnection();
            // App.IsGhanaUser must already have a value here, because Value is read without a
            // HasValue check.
            IsGhanaUser = App.IsGhanaUser.Value;
        }
        #endregion
        public Subscibe()
        {
            InitializeComponent();

            #region properties
            SubscriberType = string.Empty;
            #endregion

            BindingContext = this;

            InitPage();

            // Only the click handler reads this model, so it may be created after InitPage is
            // started.
            _subscribtion = new NewSubscriberModel();
        }

        private async void InitPage()
        {
            if (!App.IsConnected())
            {
                await Navigation.PushModalAsync(new Views.ErrorAndEmpty.NoInternetConnectionPage());
                return;
            }

            List<SubscribtionTypeModel> subscriptionTypes;
            // An empty cached list counts as missing, so the types are fetched through Utils
            // instead.
            if (App.SubscriptionTypes != null && App.SubscriptionTypes.Any())
            {
                subscriptionTypes = App.SubscriptionTypes;
            }
            else
            {
                subscriptionTypes = await Utils.GetSubscriberTypes();
            }

            SubscriptionTypes = subscriptionTypes;

            // Only an explicit false shows USD prices; null or true both show ghs prices. Entries
            // 1 to 3 fill the labels, so the list needs at least four items, and entry 0 is never
            // shown.
            if(App.IsGhanaUser.HasValue && !App.IsGhanaUser.Value)
            {
                price1.Text = SubscriptionTypes.ElementAt(1).USD.ToString() + "USD\n per month";
                price2.Text = SubscriptionTypes.ElementAt(2).USD.ToString() + "USD \nper month";
                price3.Text = SubscriptionTypes.ElementAt(3).USD.ToString() + "USD \nper month";
            }else
            {
                price1.Text = SubscriptionTypes.ElementAt(1).Price.ToString() + "ghs\n per month";
                price2.Text = SubscriptionTypes.ElementAt(2).Price.ToString() + "ghs \nper month";
                price3.Text = SubscriptionTypes.ElementAt(3).Price.ToString() + "ghs \nper month";
            }
            PaymentMethods = Utils.GetPaymentMethods();

            PayByPicker.ItemsSource = PaymentMethods;
        }

        private async void SubscribeBtn_Clicked(object sender, EventArgs e)
        {
            if (!App.IsConnected())
            {
                await Navigation.PushModalAsync(new Views.ErrorAndEmpty.NoInternetConnectionPage());
                return;
            }
            // Stays 1 unless a button reads checked; later checks override earlier ones, so if
            // basic and pro were both checked the value would be 4.
            var subscriber = 1;
            // The reminder fires only when all three buttons report a value and none is checked;
            // if any IsChecked is null, this check is skipped.
            if (proButton.IsChecked.HasValue && premiumButton.IsChecked.HasValue && basicButton.IsChecked.HasValue)
            {
                if (!basicButton.IsChecked.Value && !premiumButton.IsChecked.Value && !proButton.IsChecked.Value)
                {
                    await DisplayAlert("Info", "Please choose your preferred subscription package", "OK");
                    return;
                }
            }

            if (PayByPicker.SelectedIndex == -1)
            {
                await DisplayAlert("Info", "Indicate your payment method", "OK");
                return;
            }

            if (basicButton.IsChecked.HasValue)
            {
                if (basicButton.IsChecked.Value)
                {
                    subscriber = 2;
                }
            }

            if (premiumButton.IsChecked.HasValue)
            {
                if (premiumButton.IsChecked.Value)
                {
                    subscriber = 3;
                }
            }

            if (proButton.IsChecked.HasValue)
            {
                if (proButton.IsChecked.Value)
                {
                    subscriber = 4;
                }
            }
            _subscribtion.SubscriberType = subscriber;
            // The selected pair's Id picks the route: 1 opens MomoPay, 2 opens the card page, and
            // any other Id does nothing.
            _subscribtion.PayBy = (PayByPicker.SelectedItem as NameValuePair).Id;

            if (_subscribtion.PayBy == 1)
            {
                // For subscriber 2 the amount is SubscriptionTypes.ElementAt(1).Price, the same
                // entry price1 shows; here Price is used whatever the flag says.
                var paymentOrder = new PaymentOrder()
                {
                    Narration = "Subscription Payment",
                    TotalAmt = SubscriptionTypes.ElementAt(subscriber - 1).Price
                };
                await Navigation.PushModalAsync(new MomoPay(paymentOrder, _subscribtion), true);
            }
            else if (_subscribtion.PayBy == 2)
            {
                // The static flag set in OnAppearing chooses between the Price and USD amounts.
                var paymentOrder = new PaymentOrder()
                {
                    Narration = "Subscription Payment",
                    TotalAmt = IsGhanaUser ? SubscriptionTypes.ElementAt(subscriber - 1).Price : SubscriptionTypes.ElementAt(subscriber - 1).USD
                };
                await Navigation.PushModalAsync(new Views.CardPayment.AddCardPage(paymentOrder, _subscribtion), true);
            }
        }
    }
}
