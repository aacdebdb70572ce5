using System;
using MemberApp.Views.Appointments;
using MemberApp.Views.Dashboard01;
using IxdeVex;
using IxdeVex.Views.BottomNav.Dashboard01;
using IxdeVex.Views.ErrorAndEmpty;
using IxdeVex.Views.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MemberApp.Views.Dashboard01
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class HealthProfilePage : ContentPage
    {
        public UserProfile Member;
        public AppSettingsModel Settings { get; set; }
        public string ProfileImage { get; set; }
        public string ProfileName { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Age { get; set; }
        public string Weight { get; set; }
        public string Height { get; set; }

        public HealthProfilePage()
        {
            try
            {
                InitializeComponent();
                InitPage();
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        protected override void OnAppearing()
        {
            InitPage();
        }

        private async void InitPage()
        {
            try
            {
                Member = await Utils.GetUserProfile(App.CurrentUser.UserId);

                if (string.IsNullOrEmpty(Member.Photo))
                {
                    Member.Photo = "user.png";
                }

                ProfileImage = App.ApiUrl + "Images/" + Member.Photo;
                profileImg.Uri = new Uri(ProfileImage);
                ProfileName = Member.Fullname;

                clientName.Text = Member.Fullname;
                subscriberType.Text = Member.SubscriberTypeName;
                phone.Text = Member.Phone;
                emailTxt.Text = Member.Email;
                
                aboutTxt.Text = Member.About;
                followersCnt.Text = Member.FollowersCount.ToString();
                FollowingsCnt.Text = Member.FollowingsCount.ToString();

                var _clientShopRequest = await Utils.GetClientShopServiceRequest(App.CurrentUser.UserId);
                if(_clientShopRequest != null)
                {
                    if (_clientShopRequest.IsApproved)
                    {
                        editProfileTxt.IsVisible = true;
                    }
                }

                Settings = await Utils.GetAppSettings();


            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async void MemberProfileBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                Utils.ShowLoader("Loading...");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async void PaymentsBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!App.IsConnected())
                {
                    await Navigation.PushModalAsync(new NoInternetConnectionPage());
                }
                else
                {
                    Utils.ShowLoader("Loading...");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async void NewsBtn_Clicked(object sender, EventArgs e)
        {
        }


        private void EventsBtn_Clicked(object sender, EventArgs e)
        {
        }

        private void SignOunBtn_Clicked(object sender, EventArgs e)
        {
        }

        private void HelpBtn_Clicked(object sender, EventArgs e)
        {
        }

        private void MediaBtn_Clicked(object sender, EventArgs e)
        {
        }

        private async void ShowAbout_Tapped(object sender, EventArgs e)
        {
            await DisplayAlert("Biography", Member.About, "OK");
        }


        [Obsolete]
        private async void Edit_About_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new EditAboutMe(Member));
        }

       


        private void SettingsBtn_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new NavigationPage(new SettingsHome())); 
        }


        private void ContactUsBtn_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new NavigationPage(new ContactUs()));
        }


        private void FollowersCnt_Tapped(object sender, EventArgs e)
        {
            if (Member.FollowersCount >= 0 && !string.IsNullOrEmpty(Member.FollowersArray))
                DisplayAlert("Your Followers", Member.FollowersArray.Replace(",", "\n"), "OK");
        }

        private void Followings_Tapped(object sender, EventArgs e)
        {
            if (Member.FollowingsCount >= 0 && !string.IsNullOrEmpty(Member.FollowingsArray))
                DisplayAlert("Your Followings", Member.FollowingsArray.Replace(",", "\n"), "OK");
        }



        private async void PrivacyBtn_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new PrivacyPage(Settings.Privacy, "Privacy")));
        }

        private async void TermsBtn_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new PrivacyPage(Settings.TermsAndConditions, "Terms of Service")));
        }

        private async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new EditBioData()));
        }
    }
}
