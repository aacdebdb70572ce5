/*
 * Shows the signed-in user's settlements in paymentsGrid after a loading overlay and a one-second
 * delay. As the user types in searchTxt, the grid shows only payments whose amount text contains
 * the query. Tapping a cell highlights it and clears the highlight on the cell tapped before it.
 */
using Acr.UserDialogs;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.MyShop.Settlements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettlementsHistory : ContentPage
    {
        /// <summary>
        /// The highlighted cell, kept so the next tap can reset its background.
        /// </summary>
        ViewCell lastCell;
        public List<SettlementModel> Payments { get; set; }
        public SettlementsHistory()
        {
            InitializeComponent();
            InitPage();
        } 
       /// <summary>
       /// Called from the constructor without awaiting, so Payments stays null until the fetch
       /// returns.
       /// </summary>
       private async void InitPage()
        {
            UserDialogs.Instance.ShowLoading("Loading...", MaskType.Gradient);
            await Task.Delay(1000);
            Payments =await Utils.GetClientSettlements(App.CurrentUser.UserId); 
            UserDialogs.Instance.HideLoading();
            paymentsGrid.ItemsSource = Payments;
        }

        private void searchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(searchTxt.Text))
                {
                    // Case-insensitive substring match on the amount's string form; for example,
                    // typing "25" matches 125 and 250.
                    var searchresult = Payments.Where(x => x.Amount.ToString().Trim().ToLower().Contains(searchTxt.Text.Trim().ToLower()))
                    .ToList();

                    paymentsGrid.ItemsSource = null;
                    paymentsGrid.ItemsSource = searchresult;
                }
                else
                {
                    paymentsGrid.ItemsSource = null;
                    paymentsGrid.ItemsSource = Payments;
                }
                this.BindingContext = this;
            }
            catch (Exception ex)
            {
                // Any error during filtering is shown as an alert instead of being thrown.
                this.DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void paymentsGrid_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            
        }
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            // Clears the earlier highlight so that only one cell is tinted at a time.
            if (lastCell != null)
            {
                lastCell.View.BackgroundColor = Color.Transparent;
            }

            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                // A cell is remembered only when it has a view, so the reset above can set that
                // view's background.
                lastCell = viewCell;
            }
        }
    }
}
