using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteAccount : ContentPage
    {
        public DeleteAccount()
        {
            InitializeComponent();
        }

        private async void DeleteBtn_Clicked(object sender, EventArgs e)
        {
            var response = await Utils.InitiateAccountDelete(App.CurrentUser.UserId);
            await DisplayAlert(response.Error ? "Error" : "Success!", response.Message, "OK");
        }
    }
}
