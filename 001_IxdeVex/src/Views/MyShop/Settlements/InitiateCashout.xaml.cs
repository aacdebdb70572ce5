/*
 * Lets the user request a cashout against a known balance for one settlement type. The constructor
 * stores the type name, id and balance limit and shows them in the page's message label. The send
 * button handler checks the typed amount in order (present, above zero, not above Limit), then
 * checks connectivity, then posts a CashoutRequestModel through Utils.InitiateCashout while a
 * loading mask is shown. On success it confirms and opens the bottom navigation page modally. Any
 * exception, including amount text that cannot be parsed, ends in the catch block with a generic
 * error alert.
 */
using Syncfusion.XForms.Cards;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.MyShop.Settlements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitiateCashout : ContentPage
    {
        public string TypeName { get; set; }
        public int TypeId { get; set; }
        /// <summary>
        /// Limit is the balance the amount is checked against; an amount equal to it is accepted,
        /// since only a greater amount is rejected.
        /// </summary>
        public decimal Limit { get; set; }

        public InitiateCashout(string typeName, int typeId, decimal limit)
        {
            InitializeComponent();

            this.TypeName = typeName;
            this.TypeId = typeId;
            this.Limit = limit;

            // "N2" formats with the current culture; under en-US a limit of 1234.5 shows as
            // "Balance: 1,234.50".
            msg.Text = typeName + " - Balance: " + limit.ToString("N2");
        }

         
        async void SendDetailsBtn_Clicked(Object sender, System.EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(amountTxt.Text))
                {
                    await DisplayAlert("Error", "Missing amount", "OK");
                    Utils.IndicateFieldError(amountTxt);
                    return;
                }

                // decimal.Parse throws on text such as "12a", which skips the remaining checks and
                // goes straight to the catch block.
                if (decimal.Parse(amountTxt.Text) <= 0)
                {
                    await DisplayAlert("Amount exceeded", "Invalid amount. Amount must be greater than 0", "OK");
                    Utils.IndicateFieldError(amountTxt);
                    return;
                }

                if (decimal.Parse(amountTxt.Text) > this.Limit)
                {
                    await DisplayAlert("Amount exceeded", "Invalid amount. You cannot withdraw beyond your current balance", "OK");
                    Utils.IndicateFieldError(amountTxt);
                    return;
                }

                if (!App.IsConnected())
                {
                    await DisplayAlert(
                      "Error",
                      "Connection failed",
                      "OK");
                    return;
                }

                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("sending payment request to ElnoVik, please wait...", Acr.UserDialogs.MaskType.Black);
                await Task.Delay(1000);

                ApiResponse response = await Utils.InitiateCashout(new CashoutRequestModel
                {
                    ClientId = App.CurrentUser.UserId,
                    Amount = decimal.Parse(amountTxt.Text),
                    TypeId = this.TypeId
                });

                // The mask is hidden before the Error check so it is gone in both the error and
                // the success branch.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                if (response.Error)
                {
                    await DisplayAlert(
                        "Error",
                        "Error, please contact our team",
                        "OK");
                    return;
                }

                await DisplayAlert("Success!", "ElnoVik has received your payment request. Our settlement team will call you  within 24hrs.", "OK");

                // go back to/load landing page
                await Navigation.PushModalAsync(new NavigationPage(new IxdeVex.Views.BottomNav.BottomNavigationPage(0)));
            }
            catch (Exception ex)
            {
                // show an error messahe
                await DisplayAlert(
                       "Error",
                       "Error, please contact our team",
                       "OK");
                // This also runs when the failure came before ShowLoading was called, such as a
                // parse error.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }
    }
}
