/*
 * Confirmation page that clears any loading indicator once built and, when OK is tapped, opens the
 * bottom navigation page with argument 0 modally.
 */
using Acr.UserDialogs;
using IxdeVex.Views.BottomNav;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.MyShop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScoreUploaded : ContentPage
    {
        
        public ScoreUploaded( )
        {
            InitializeComponent();
            
            UserDialogs.Instance.HideLoading();
        }
               
        async void OKBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            // Wrapping it in a new NavigationPage gives the modal page its own navigation stack on
            // top of this page.
            await Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));
        }

    }
}
