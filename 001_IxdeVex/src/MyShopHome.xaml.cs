/*
 * Shows four shop sections in a list and reacts when one is tapped. The constructor fills Tabs
 * through InitPage and then binds it to the list. If the app reports no connection, a no-internet
 * page is pushed modally and the list stays empty. Tapping the first section checks the app-wide
 * shop request: an error opens the page to start a request, and an unapproved request opens the
 * pending page.
 */
using IxdeVex.Views;
using IxdeVex.Views.MyShop;
using IxdeVex.Views.Start;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyShopHome : ContentPage
    {
      public List<TabListItem> Tabs { get; set; }
        public MyShopHome()
        {
            InitializeComponent();
            // This list must exist before InitPage runs, because InitPage adds to it.
            Tabs = new List<TabListItem>();
            InitPage();
            // When connected, InitPage adds all items before its first await, so they are in place
            // before binding. A plain List would not tell the view about items added later.
            list.ItemsSource = Tabs;
        }

         private async void InitPage()
        {
            if (!App.IsConnected())
            {
                await Navigation.PushModalAsync(new IxdeVex.Views.ErrorAndEmpty.NoInternetConnectionPage());
                return;
            }
            Tabs.Add(new TabListItem { Title = "MyScore Shop", Details = "Upload, sell, organize and manage your scores(For COMPOSERS only) ", Img = "cloud.png", Order = 1 });
            Tabs.Add(new TabListItem { Title = "Favorites", Details = "Songs you have added to your favorites", Img="fav.png", Order = 2 });
            Tabs.Add(new TabListItem { Title = "Cart", Details = "Songs you have added to Cart to purchase soon or later", Img = "cart.png", Order = 3 });
            Tabs.Add(new TabListItem { Title = "ScoreBOOK", Details = "All scores you have saved,downloaded or added to your ScoreBOOK", Img = "book.png", Order = 4 });
        }

        async void list_ItemSelected(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (list.SelectedItem != null)
            {
                if (!App.IsConnected())
                {
                    await Navigation.PushModalAsync(new IxdeVex.Views.ErrorAndEmpty.NoInternetConnectionPage());
                    return;
                }
                // Sections are told apart by Order, not Title; Order 1 is the shop entry.
                if ((list.SelectedItem as TabListItem).Order == 1)
                {
                    ShopRequestModel shopRequest = App.ClientShopRequest;
                    // Error is checked before IsApproved, so a request with an error goes to
                    // InitiateShopRequest whatever its approval flag says.
                    if(shopRequest.Error)
                    {
                        await Navigation.PushModalAsync(new InitiateShopRequest());
                        return;
                    }

                    if(!shopRequest.IsApproved)
                    {
                        await Navigation.PushModalAsync(new PendingAuth(shopRequest));
                        return;
                    }
                }
            }
        }
    }
}
