/*
 * Page whose button handler opens a verification page modally, or a no-internet page instead when
 * App.IsConnected reports no connection.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitiateShopRequest : ContentPage
    {
        public InitiateShopRequest()
        {
            InitializeComponent();
        }
        async void verifyMe_Clicked(System.Object sender, System.EventArgs e)
        {
            //check for internet
            if (!App.IsConnected())
            {
                await Navigation.PushModalAsync(new Views.ErrorAndEmpty.NoInternetConnectionPage());
                // Returning here keeps the verification page from being pushed on top of the
                // no-internet page.
                return;
            }
            await Navigation.PushModalAsync(new Views.MyShop.VerifyMe());


        }
    }
}
