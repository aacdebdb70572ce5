/*
 * Lists the current user's purchase records, shows their summed credit, and lets the user filter
 * rows and highlight one. The constructor starts loading, which fills Sales. The search handler
 * then filters Sales by title or buyer, ignoring case, and tapping a row moves the highlight to
 * that cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;

namespace IxdeVex.Views.MyShop.Settlements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseHistory : ContentPage
    {
        /// <summary>
        /// Remembers the highlighted cell so that the next tap can reset its background. Only one
        /// cell stays coloured at a time.
        /// </summary>
        private ViewCell lastCell;

        public List<ClientPurchasesModel> Sales { get; set; }

        public PurchaseHistory()
        {
            InitializeComponent();
            InitPage();
        }
   
        /// <summary>
        /// Runs without being awaited, so the page appears before the data arrives.
        /// </summary>
        private async void InitPage() 
        {
            UserDialogs.Instance.ShowLoading("loading purchase history...", MaskType.Gradient);
            Sales = await Utils.GetClientScoreSales(App.CurrentUser.UserId);
            // Credits of 10.5 and 4.25 sum to 14.75, and N2 formats this with two decimals.
            decimal totalCredit = Sales.Sum(x=>x.Credit);
            this.totalCredit.Text = "Total Credit: GHS" + totalCredit.ToString("N2");
            list.ItemsSource = Sales;
            UserDialogs.Instance.HideLoading();
        }

        private void searchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(searchTxt.Text))
                {
                    // Both sides are lowercased, so typing "rice" matches a title of "Rice".
                    List<ClientPurchasesModel> filteredSales = Sales.Where(x => x.Title.Trim().ToLower().Contains(searchTxt.Text.Trim().ToLower()) ||
                    x.PurchaseBy.ToLower().Contains(searchTxt.Text.Trim().ToLower())).ToList();
                    list.ItemsSource = null;
                    list.ItemsSource = filteredSales;
                }
                else
                {
                    list.ItemsSource = null;
                    list.ItemsSource = Sales;
                }

                BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void list_ItemTapped(object sender, ItemTappedEventArgs e)
        {
           
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (lastCell != null)
            {
                lastCell.View.BackgroundColor = Color.Transparent;
            }

            var viewCell = (ViewCell)sender;
            // A tapped cell without a View is not stored, so lastCell still points at the
            // previously highlighted cell.
            if (viewCell.View != null)
            {
                viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                lastCell = viewCell;
            }
        }
    }
}
