/*
 * Loads the signed-in user's client balances when the page is built, shows them as currency text,
 * and reveals the cashout and history buttons based on the amounts, the day of the month and flags
 * on the response. The response is kept in Balance, and the cashout click handlers read it to
 * block a new request while one is pending, or to pass its amount to InitiateCashout. Each button
 * opens its next page as a modal inside a new NavigationPage.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxdeVex.Views.Partials;
using Acr.UserDialogs;

namespace IxdeVex.Views.MyShop.Settlements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettlementDashboard : ContentPage
    {
        /// <summary>
        /// Holds the last balance response; the cashout handlers read its pending flags and amounts
        /// from here.
        /// </summary>
        public ClientBalanceModel Balance { get; set; }
        public SettlementDashboard()
        {
            InitializeComponent();
            // Started without await, so the constructor returns before the balances arrive and the
            // labels are filled in later.
            InitPage();
        }

        private async void InitPage()
        {
            UserDialogs.Instance.ShowLoading("loading data, please wait...", MaskType.Clear);
            await System.Threading.Tasks.Task.Delay(1000);

            var response = await Utils.GetClientBalances(App.CurrentUser.UserId);

            Balance = response;

            // Hidden before the error check so the overlay does not stay on screen when the alert
            // shows and the method returns early.
            UserDialogs.Instance.HideLoading();

            if (response.Error)
            {
                await DisplayAlert("Error", response.Message, "OK");
                return;
            }

            // "N2" gives two decimals with group separators, so 1234.5 shows as "GHS 1,234.50" in
            // a culture that groups with commas.
            purchaseBalancetxt.Text = "GHS " + response.PurchaseBalance.ToString("N2");

            if(response.PurchaseBalance > 0m)
            {
                scorePurchaseCashoutBtn.IsVisible = true;
            }

            bonusBalancetxt.Text = "GHS " + response.MonthBonus.ToString("N2");

            // The bonus cashout appears only from day 25 of the month with a positive bonus. On
            // the 24th, or on the 28th with a bonus of 0, bonusMsg shows instead.
            if ( DateTime.Now.Date.Day >= 25 && response.MonthBonus > 0m)
            {
                bonusCashoutBtn.IsVisible = true;
            }
            else
            {
                bonusMsg.IsVisible = true;
            }


            /*
             * If any history has been done before, show history button
             * */

            if(response.HasHistory == true)
            {
                paymentHistoryBtn.IsVisible = true;
            }

        }

        private async void scorePurchaseCashoutBtn_Clicked(object sender, EventArgs e)
        {
            if(Balance.HasPendingPurchaseSettlement == true)
            {
                await DisplayAlert("Pending Cashout", "A previous CASHOUT request you made has not been fully processed. You will be notified when processing is done!", "OK");
                return;
            }

            // Purchase and bonus cashouts differ only in the label, the numeric argument (1 here,
            // 2 for the bonus) and the amount taken from Balance.
            await Navigation.PushModalAsync(new NavigationPage(new InitiateCashout("Score Purchases", 1, Balance.PurchaseBalance)));
        }

        private async void bonusCashoutBtn_Clicked(object sender, EventArgs e)
        {
            if (Balance.HasPendingBonusSettlement == true)
            {
                await DisplayAlert("Pending Cashout", "A previous CASHOUT request you made has not been fully processed. You will be notified when processing is done!", "OK");
                return;
            }

            await Navigation.PushModalAsync(new NavigationPage(new InitiateCashout("Monthly Bonus", 2, Balance.MonthBonus)));
        }

        private async void paymentHistoryBtn_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new SettlementsHistory()));
        }

        private async void purchaseHistoryBtn_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new PurchaseHistory()));
        }
    }
}
