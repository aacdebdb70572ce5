/*
 * Shows the user's saved favorites newest first and lets them filter by title, highlight a row,
 * open a score or remove a favorite. The constructor creates the empty Favorites collection, then
 * starts InitPage without awaiting it, so items arrive after the page is built. The search handler
 * switches the list between a filtered copy and Favorites itself, and removal changes Favorites
 * before storage.
 */
using Acr.UserDialogs;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesList : ContentPage
    {
        /// <summary>
        /// Remembers the highlighted cell so the next tap can clear its background, keeping at most
        /// one row highlighted.
        /// </summary>
        ViewCell lastCell;

        public ObservableCollection<FavoriteItemModel> Favorites { get; set; }


        public FavoritesList()
        {
            InitializeComponent();
            Favorites = new ObservableCollection<FavoriteItemModel>();
            // InitPage is async void, so the constructor returns before loading finishes and any
            // exception is not seen here.
            InitPage();
        }
        
        public async void InitPage()
        {
            UserDialogs.Instance.ShowLoading("Loading...", MaskType.Black);


            // Descending CreatedDate puts the newest favorite first.
            var sortedFavorites = (await Utils.GetFavoriteList()).OrderByDescending(x => x.CreatedDate);

            foreach (FavoriteItemModel _item in sortedFavorites)
            {
                Favorites.Add( _item);
            }    

            list.ItemsSource = Favorites;
            UserDialogs.Instance.HideLoading();

        }

        void searchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(searchTxt.Text))
                {
                    // Trimmed, lower-cased substring match, so typing " moon" matches "Moonlight".
                    // The result is a separate List, so later removals from Favorites show only
                    // after the text changes again.
                    var listResult = Favorites.Where(x => x.ScoreTitle.Trim().ToLower().Contains(searchTxt.Text.Trim().ToLower())).ToList();

                    list.ItemsSource = null;
                    list.ItemsSource = listResult;

                }
                else
                {
                    list.ItemsSource = null;
                    list.ItemsSource = Favorites;
                }
                BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }

        }

        void ViewCell_Tapped(object sender, EventArgs e)
        {

            if (lastCell != null)
                lastCell.View.BackgroundColor = Color.Transparent;
            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                lastCell = viewCell;
            }

        }


        async void list_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            if (list.SelectedItem != null)
            {
                var selectedScore = (list.SelectedItem as FavoriteItemModel);
                UserDialogs.Instance.ShowLoading("loading score, please wait...");
                await Task.Delay(1000);
                var _score = await Utils.GetScore(selectedScore.ScoreId);
                await Navigation.PushModalAsync(new ScorePdf(_score));
            }

        }

        async void RemoveBtn_Clicked(object sender, EventArgs e)
        {
            // Each row's button inherits that row's item as BindingContext, which identifies the
            // favorite to remove.
            var _favorite = (sender as Button).BindingContext as FavoriteItemModel;
            if (_favorite != null)
            {
                Favorites.Remove(_favorite);
                // The item leaves the displayed collection first, then storage by its Id.
                await Utils.RemoveFavorite(_favorite.Id);
               
            }

        }

    }
}
