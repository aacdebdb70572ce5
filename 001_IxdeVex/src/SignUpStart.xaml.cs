/*
 * Shows a sign-up welcome page whose privacy and terms links open PrivacySimple with text from app
 * settings, and whose agree button continues to SignUpPg1. Settings start loading in the
 * constructor, and each link handler loads them again if they have not arrived yet.
 */
using Plugin.Connectivity;
using IxdeVex.Views.ErrorAndEmpty;
using IxdeVex.Views.Settings;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignUpStart : ContentPage
	{
        public string Header { get; set; }

        public AppSettingsModel AppSettings { get; set; }

        public SignUpStart ()
		{

			InitializeComponent ();

            BindingContext = this;

            Header = "Welcome to " + App.AppName;

            Init();
        }

        /// <summary>
        /// The constructor does not await this, so AppSettings can still be null when the user taps
        /// a link.
        /// </summary>
        public async void Init()
        {
            AppSettings = await Utils.GetAppSettings();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Covers a tap that arrives before Init has finished, so Privacy is read from loaded
            // settings.
            if(AppSettings == null)
            {
                AppSettings = await Utils.GetAppSettings();
            }
            
            await Navigation.PushModalAsync(new PrivacySimple(AppSettings.Privacy, "Privacy"));

        }


        private async void termsLinkTabbed(object sender, EventArgs e)
        {

            // Same guard as the privacy link, for the terms text.
            if (AppSettings == null)
            {
                AppSettings = await Utils.GetAppSettings();
            }
            await Navigation.PushModalAsync(new PrivacySimple(AppSettings.TermsAndConditions, "Terms of Service"));

        }

        private async void agreeBtn_Clicked(object sender, EventArgs e)
        {

            // When offline, the no-internet page is shown instead and sign-up does not continue.
            if (!App.IsConnected())
            {
                await Navigation.PushModalAsync(new NoInternetConnectionPage());
                return;
            }
           

            
            await Navigation.PushModalAsync(new SignUpPg1());

        }
    }
}
