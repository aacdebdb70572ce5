/*
 * Shows a contact page whose bindings come from a contact record fetched by Utils.GetContactInfo
 * each time the page appears. Until that fetch finishes, Contact holds the empty model set in the
 * constructor and the page has no binding context, so a tap in that window reads empty fields.
 * Each tap handler passes one field of Contact to the phone dialer or the system launcher, and any
 * exception becomes an alert instead of escaping the async void handler.
 */
using IxdeVex.Views.Partials;

using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav.Dashboard01
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactUs : ContentPage
	{
        public ContactUsModel Contact { get; set; }
		public ContactUs ()
		{
			InitializeComponent ();

            Contact = new ContactUsModel();
		}

        protected override void OnAppearing()
        {
            // Runs on every appearance, so returning to the page fetches the contact info again;
            // the call is not awaited, so OnAppearing returns before the data arrives.
            InitPage();
        }

        async void InitPage()
        {
            //get contacts in background
            Contact = await Utils.GetContactInfo();

            // Set only after the await, so the UI binds to the fetched object rather than the
            // constructor's placeholder.
            this.BindingContext = Contact;
        }

        async void PhoneNumberClicked(object sender, EventArgs e)
        {
            try
            {
                // PhoneDialer.Open throws when the device has no dialer or the number is null or
                // empty; the catch turns that into an alert.
                PhoneDialer.Open(Contact.Phone);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Dialer error, please try again", "OK");
            }
        }

        async void Email_Tapped(object sender, EventArgs e)
        {
            try
            {
                // For an address X this opens mailto:X?subject=Subject&body=, so the mail app
                // starts with a fixed subject and an empty body.
                await Launcher.OpenAsync("mailto:" + Contact.Email + "?subject=Subject&body=");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "error encountered, please try again", "OK");
            }
        }

        async void Whatsapp_Tapped(object sender, EventArgs e)
        {
            try
            {   
                // The field is opened as a complete URI, so a null or malformed value throws and
                // lands in the catch.
                await Launcher.OpenAsync(Contact.WhatsappLine);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "error encountered, please try again", "OK");
            }
        }

        async void Twitter_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(Contact.Twitter);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "error encountered, please try again", "OK");
            }
        }

        async void Facebook_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(Contact.Facebook);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "error encountered, please try again", "OK");
            }
        }

        async void Telegram_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(Contact.Telegram);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "error encountered, please try again", "OK");
            }
        }
    }
}
