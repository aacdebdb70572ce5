using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav.Dashboard01
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditAboutMe : ContentPage
    {
        public EditAboutMe(UserProfile profile)
        {
            InitializeComponent();
            aboutTxt.Text = profile?.About;
        }

        private async void SaveBtn_Clicked(object sender, EventArgs e)
        {
            var response = await Utils.EditAbout(App.CurrentUser.UserId, aboutTxt.Text);
            if (response.Error)
            {
                await DisplayAlert("Error", response.Message, "OK");
                return;
            }
            await DisplayAlert("Success!", "Your biography has been updated", "OK");
            await Navigation.PopModalAsync();
        }
    }
}
