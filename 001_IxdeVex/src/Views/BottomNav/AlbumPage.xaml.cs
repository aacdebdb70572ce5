/*
 * Builds a fixed five-entry menu for a Xamarin.Forms list page and opens the page for whichever
 * entry is tapped, choosing it by the entry's Order value. The constructor creates Tabs, fills it
 * through InitPage and only then binds it to the list. list_ItemSelected checks connectivity and
 * the current user's subscriber type before pushing a modal page. ViewCell_Tapped keeps a single
 * highlighted row through the shared lastCell field.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using IxdeVex.Views.MyShop;
using IxdeVex.Views.ScoreBook;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlbumPage : ContentPage
    {
        public AlbumPage()
        {
            try
            {
                InitializeComponent();
                BindingContext = this;
                // Tabs must exist before InitPage adds to it, and it is a plain List, so it is
                // filled before becoming ItemsSource rather than after.
                Tabs = new List<TabListItem>();
                InitPage();
                list.ItemsSource = Tabs;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {

            }
        }

        public List<TabListItem> Tabs { get; set; }

        protected override void OnAppearing()
        {
        }

        private void InitPage()
        {
            try
            {
                // Order, not Title, is what list_ItemSelected branches on, so changing an Order
                // here changes which page that row opens.
                Tabs.Add(new TabListItem { Title = "MyScore Shop", Details = "Upload, sell, organize and manage your scores(For COMPOSERS only) ", Img = "cloud.png", Order = 1 });
                Tabs.Add(new TabListItem { Title = "Favorites", Details = "Songs you have added to your favorites", Img = "fav.png", Order = 2 });
                Tabs.Add(new TabListItem { Title = "My Wishlist", Details = "Songs you have added to wishlist to purchase soon or later", Img = "wishlist.png", Order = 3 });
                Tabs.Add(new TabListItem { Title = "ScoreBOOK", Details = "All scores you have saved,downloaded or added to your ScoreBOOK(Available Offline)", Img = "book.png", Order = 4 });
                Tabs.Add(new TabListItem { Title = "Hard Copies", Details = "Order hard copies(printed version) of any score", Img = "print.png", Order = 5 });
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Reads the choice from list.SelectedItem rather than from the event arguments, and
        /// returns early when nothing is selected.
        /// </summary>
        private async void list_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (list.SelectedItem == null) return;
                var tab = list.SelectedItem as TabListItem;
                // Offline, only Order 4 (the ScoreBOOK entry) may continue; every other entry
                // stops with an alert.
                if (!App.IsConnected())
                {
                    if (tab.Order != 4)
                    {
                        await DisplayAlert("No connection", "No connection to server", "OK");
                        return;
                    }
                }

                if (tab.Order == 1)
                {
                    // Subscriber type ids 1 and 2 are refused here; an id of 3 or higher passes on
                    // to the shop request.
                    if (App.CurrentUser.SubscriberTypeId <= 2)
                    {
                        await DisplayAlert("Access denied", "You must be a PREMIUM or PRO subscriber to access this feature", "OK");
                        return;
                    }
                    UserDialogs.Instance.ShowLoading("please wait...", MaskType.Black);
                    // The loading overlay is hidden before any alert below is shown, and a null
                    // result is reported as a lost connection.
                    var shopService = await Utils.GetClientShopServiceRequest(App.CurrentUser.UserId);
                    UserDialogs.Instance.HideLoading();
                    if (shopService == null)
                    {
                        await DisplayAlert("No connection", "No connection to server", "OK");
                        return;
                    }
                    // The response is stored on App before the status checks, so it is kept even
                    // when one of them stops navigation.
                    App.ClientShopRequest = shopService;
                    // The checks run in a fixed order: suspended, then Error (leading to
                    // InitiateShopRequest), then not approved (leading to PendingAuth); only a
                    // request passing all three reaches ChooseTask.
                    if (shopService.IsSuspended)
                    {
                        await DisplayAlert("Service Suspended!", "Your shop service feature has been suspended by ElnoVik. Our team will contact you soon", "OK");
                        return;
                    }
                    if (shopService.Error)
                    {
                        //initialize  shop service request
                        await Navigation.PushModalAsync(new InitiateShopRequest());
                        return;
                    }
                    if (!shopService.IsApproved)
                    {
                        //present authorization setup page(request to be approved pending)
                        //navigate to pending authorization page
                        await Navigation.PushModalAsync(new PendingAuth(shopService));
                        return;
                    }
                    //forward to shop service page
                    await Navigation.PushModalAsync(new ChooseTask());
                }
                else if (tab.Order == 2)
                {
                    // Only id 1 is refused here, so a user with id 2 can open Favorites while
                    // being refused the shop.
                    if (App.CurrentUser.SubscriberTypeId == 1)
                    {
                        await DisplayAlert("Access denied", "This feature is for subscribed users only", "OK");
                        return;
                    }
                    // Favorites, wishlist and ScoreBOOK are wrapped in a NavigationPage, which
                    // gives each its own navigation stack; the shop and hard-copy pages are pushed
                    // without one.
                    await Navigation.PushModalAsync(new NavigationPage(new FavoritesList()));
                }
                else if (tab.Order == 3)
                {
                    await Navigation.PushModalAsync(new NavigationPage(new MyWishList()));
                }
                else if (tab.Order == 4)
                {
                    await Navigation.PushModalAsync(new NavigationPage(new ScoreBookHome()));
                }
                else if (tab.Order == 5)
                {
                    await Navigation.PushModalAsync(new GetHardCopies(null));
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The one row currently highlighted, or null before any tap.
        /// </summary>
        ViewCell lastCell;
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The previous row is reset first, so at most one row stays highlighted.
                if (lastCell != null)
                    lastCell.View.BackgroundColor = Color.Transparent;
                var viewCell = (ViewCell)sender;
                // A cell whose View is null is neither coloured nor remembered, so lastCell keeps
                // its old value.
                if (viewCell.View != null)
                {
                    viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                    lastCell = viewCell;
                }
            }
            catch (Exception ex)
            {
            }

        }
    }
}
