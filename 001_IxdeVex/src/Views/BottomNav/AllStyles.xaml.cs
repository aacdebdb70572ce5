using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllStyles : ContentPage
    {
        public AllStyles(List<NameValuePair> genres)
        {
            InitializeComponent();
            list.ItemsSource = genres;
        }

        private async void list_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            App.TempSelectedStyle = e.Item as NameValuePair;
            await Navigation.PopModalAsync();
        }
    }
}
