/*
 * Shows a web view loaded with the API's counter page, passing the current user's id as the
 * clientId query value.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.MyShop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingAuth : ContentPage
    {
        public PendingAuth(ShopRequestModel request)
        {
            InitializeComponent();

            // Must run after InitializeComponent, which creates webView from the XAML.
            InitPage();
            
        }
        private void InitPage()
        {
            this.webView.Source = App.ApiUrl + "Mycounter/Index?clientId=" + App.CurrentUser.UserId.ToString();
        }
    }
}
