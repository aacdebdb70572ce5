/*
 * Shows a pending sign-up for confirmation; on submit it checks connectivity, sends the model
 * through Utils.SignUp under a loading mask, shows the reply's message, and opens the login page
 * only when no error is flagged.
 */
using System;

using Acr.UserDialogs;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxdeVex.Views.ErrorAndEmpty;
using IxdeVex.Views.Start;

namespace IxdeVex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignupConfirm : ContentPage
	{
        public SignUpModel NewUser { get; set; }

		public SignupConfirm (SignUpModel user)
		{
			InitializeComponent ();
            // The same model serves as binding source for the page and as the payload sent on
            // submit.
            BindingContext = user;
            NewUser = user;
		}

        async void submitBtn_Clicked(object sender, EventArgs e)
        {
            if (!App.IsConnected())
            {
                await Navigation.PushModalAsync(new NoInternetConnectionPage());
                return;
            }
            // Disabling the button stops repeat taps from sending a second request while one is
            // pending.
            submitBtn.IsEnabled = false;
            UserDialogs.Instance.ShowLoading("Sign Up, please wait...", MaskType.Black);
            var response = await Utils.SignUp(NewUser);
            submitBtn.IsEnabled = true;
            UserDialogs.Instance.HideLoading();
            await DisplayAlert("Sign up response", response.Message, "OK");

            if(!response.Error)
            {
                await Navigation.PushModalAsync( new LoginPage());
            }
            
        }
    }
}
