/*
 * Loads the user's wish list once when the page is built, newest first, into the WishList
 * collection, and binds it to the ListView. Typing in the search box switches the list between a
 * filtered copy and the full collection. Tapping a row highlights it, and selecting one fetches
 * its score and opens it on a modal page. Each row's remove button deletes its item from the
 * collection and then from storage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using PCLStorage;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyWishList : ContentPage
    {
        public ObservableCollection<WishItemItemModel> WishList { get; set; }

        public MyWishList() {
            InitializeComponent();
            WishList = new ObservableCollection<WishItemItemModel>();
            InitPage();
        }
        /// <summary>
        /// The constructor calls this async void method without awaiting it, so the list fills in
        /// after the page already exists.
        /// </summary>
        public async void InitPage() {
            UserDialogs.Instance.ShowLoading("Loading...", MaskType.Black);

            var wishItems = await Utils.GetWishList();
            // Items are sorted by CreatedDate, descending, so an item created later appears above
            // one created earlier.
            var sortWishList = wishItems.OrderByDescending(x => x.CreatedDate);

            foreach (var item in sortWishList) {
                this.WishList.Add(item);
            }

            list.ItemsSource = WishList;

            UserDialogs.Instance.HideLoading();
        }

        ViewCell lastCell;

        void searchTxt_TextChanged(object sender, TextChangedEventArgs e) {
            try {
                if (!string.IsNullOrEmpty(searchTxt.Text)) {
                    // Matching ignores case and surrounding spaces, so " bach" matches "Bach
                    // Suite". A null ScoreTitle throws here, and the catch below shows that error
                    // as an alert.
                    var filterList = WishList.Where(x => x.ScoreTitle.Trim().ToLower().Contains(searchTxt.Text.Trim().ToLower())).ToList();
                    // Clearing ItemsSource first forces the ListView to rebind, even when the next
                    // value is the same collection.
                    list.ItemsSource = null;
                    list.ItemsSource = filterList.ToList();
                } else {
                    list.ItemsSource = null;
                    list.ItemsSource = WishList;
                }

                BindingContext = this;
            } catch (Exception ex) {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void ViewCell_Tapped(object sender, EventArgs e) {
            // lastCell holds the previously highlighted cell, so only one row stays highlighted at
            // a time.
            if (lastCell != null) {
                lastCell.View.BackgroundColor = Color.Transparent;
            }

            var viewCell = (ViewCell)sender;
            if (viewCell.View != null) {
                viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                lastCell = viewCell;
            }
        }

        async void list_ItemSelected(object sender, ItemTappedEventArgs e) {
            if (list.SelectedItem != null) {
                var selectedScore = list.SelectedItem as WishItemItemModel;

                UserDialogs.Instance.ShowLoading("loading score, please wait...");
                await Task.Delay(1000);

                var score = await Utils.GetScore(selectedScore.ScoreId);

                await Navigation.PushModalAsync(new ScorePdf(score));
            }
        }
        async void RemoveBtn_Clicked(object sender, EventArgs e) {
            var btn = (sender as Button);
            var item = btn.BindingContext as WishItemItemModel;

            if (item != null) {
                // Removing from the collection first updates the bound list at once; the stored
                // copy is then removed by Id.
                WishList.Remove(item);
                await Utils.RemoveWish(item.Id);
            }
        }
    }
}
