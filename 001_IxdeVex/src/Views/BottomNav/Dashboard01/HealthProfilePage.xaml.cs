/*
 * Builds a profile screen in code. It has a gradient header with the photo, name and subscription
 * label, a card with phone, email and follower counts, and a body with an about box and four
 * navigation tiles. The constructor builds the view tree and then calls InitPage. OnAppearing also
 * calls InitPage each time the page shows. InitPage fetches the current user's profile, writes it
 * straight into the labels, shows the edit-profile link only for an approved shop request, and
 * loads the app settings. Most tap handlers read the Profile or Settings fields that InitPage
 * stores, and do nothing while those are still null.
 */
using System;
using IxdeVex;
using IxdeVex.Views.BottomNav.Dashboard01;
using IxdeVex.Views.ErrorAndEmpty;
using IxdeVex.Views.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav.Dashboard01
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class HealthProfilePage : ContentPage
    {
        /// <summary>
        /// Set only by InitPage; null until the first fetch completes, which the tap handlers
        /// check.
        /// </summary>
        public UserProfile Profile;
        public AppSettingsModel Settings { get; set; }
        public string ProfileImage { get; set; }
        public string ProfileName { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Age { get; set; }
        public string Weight { get; set; }
        public string Height { get; set; }
        UriImageSource profileImg;
        Label clientName, subscriberType, editProfileTxt, aboutTxt, phone, emailTxt, followersCnt, FollowingsCnt;
        Button SettingsBtn, ContactUsBtn, PrivacyBtn, TermsBtn;

        public HealthProfilePage()
        {
            try
            {
                InitializeComponent();
                // InitPage is async void, so this call does not wait for the fetch, and InitPage's
                // failures are caught inside it rather than by the catch below.
                InitPage();
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Keeps each label and button that InitPage fills in a field. Colours are looked up in the
        /// page's merged theme first, then in app resources. If neither defines a key, the (Color)
        /// cast throws and the constructor's catch shows the message. The body border's -69 top
        /// margin pulls it up under the header. The info card shares row 0 with the header, aligned
        /// to its bottom.
        /// </summary>
        private void InitializeComponent()
        {
            var pageResources = new ResourceDictionary();
            pageResources.MergedDictionaries.Add(new IxdeVex.Styles.DarkTheme());
            this.Resources = pageResources;
            this.SetValue(NavigationPage.HasNavigationBarProperty, false);

            object dullRed;
            if (!Resources.TryGetValue("Dull-Red", out dullRed))
            {
                Application.Current.Resources.TryGetValue("Dull-Red", out dullRed);
            }
            object deepPurple;
            if (!Resources.TryGetValue("Deep-Purple", out deepPurple))
            {
                Application.Current.Resources.TryGetValue("Deep-Purple", out deepPurple);
            }

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Header with gradient, photo, name and subscription
            var headerGrid = new Grid { RowSpacing = 0, HeightRequest = 330 };
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var gradientBrush = new Syncfusion.XForms.Graphics.SfLinearGradientBrush();
            gradientBrush.GradientStops.Add(new Syncfusion.XForms.Graphics.SfGradientStop { Color = (Color)dullRed, Offset = 0 });
            gradientBrush.GradientStops.Add(new Syncfusion.XForms.Graphics.SfGradientStop { Color = (Color)deepPurple, Offset = 1 });
            var gradientView = new Syncfusion.XForms.Graphics.SfGradientView { BackgroundBrush = gradientBrush };
            Grid.SetRowSpan(gradientView, 3);
            headerGrid.Children.Add(gradientView);

            var profileBorder = new Syncfusion.XForms.Border.SfBorder
            {
                Margin = new Thickness(0, 30, 0, 8),
                HeightRequest = 100,
                WidthRequest = 120,
                CornerRadius = new Thickness(60),
                BorderWidth = 2,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            profileBorder.SetDynamicResource(Syncfusion.XForms.Border.SfBorder.BorderColorProperty, "Gray-White");
            profileBorder.SetDynamicResource(Syncfusion.XForms.Border.SfBorder.BackgroundColorProperty, "Gray-White");

            var profileImage = new Image { Aspect = Aspect.AspectFill };
            profileImage.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            profileImg = new UriImageSource
            {
                CacheValidity = TimeSpan.FromDays(14),
                CachingEnabled = true
            };
            profileImg.SetBinding(UriImageSource.UriProperty, "ProfileImage");
            profileImage.Source = profileImg;
            profileBorder.Content = profileImage;
            headerGrid.Children.Add(profileBorder);

            clientName = new Label
            {
                Margin = new Thickness(0, 0, 0, 2),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                LineHeight = Device.RuntimePlatform == Device.Android ? 1.5 : -1
            };
            Grid.SetRow(clientName, 1);
            clientName.SetBinding(Label.TextProperty, "ProfileName");
            clientName.SetDynamicResource(Label.TextColorProperty, "Gray-White");
            clientName.SetDynamicResource(Label.FontFamilyProperty, "Montserrat-SemiBold");
            headerGrid.Children.Add(clientName);

            subscriberType = new Label
            {
                FontSize = 12,
                Text = "SubscriberType",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                LineHeight = Device.RuntimePlatform == Device.Android ? 1.5 : -1
            };
            Grid.SetRow(subscriberType, 2);
            subscriberType.SetDynamicResource(Label.TextColorProperty, "Gray-White");
            subscriberType.SetDynamicResource(Label.FontFamilyProperty, "Montserrat-Medium");
            headerGrid.Children.Add(subscriberType);

            editProfileTxt = new Label
            {
                TextColor = Color.Blue,
                FontSize = 12,
                Text = "Edit Profile",
                IsVisible = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 10, 0, 0)
            };
            Grid.SetRow(editProfileTxt, 3);
            editProfileTxt.SetDynamicResource(Label.FontFamilyProperty, "Montserrat-Medium");
            var editProfileTap = new TapGestureRecognizer();
            editProfileTap.Tapped += TapGestureRecognizer_OnTapped;
            editProfileTxt.GestureRecognizers.Add(editProfileTap);
            headerGrid.Children.Add(editProfileTxt);

            rootGrid.Children.Add(headerGrid);

            // Body with "about" section and the four tiles
            var bodyBorder = new Syncfusion.XForms.Border.SfBorder
            {
                Margin = new Thickness(0, -69, 0, 0),
                Padding = new Thickness(0, 45, 0, 0),
                CornerRadius = new Thickness(14, 14, 0, 0),
                VerticalOptions = LayoutOptions.Start,
                BorderWidth = 0
            };
            Grid.SetRow(bodyBorder, 1);
            bodyBorder.SetDynamicResource(Syncfusion.XForms.Border.SfBorder.BackgroundColorProperty, "Gray-100");

            var tilesGrid = new Grid { ColumnSpacing = 5, Padding = new Thickness(15) };
            tilesGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            tilesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            tilesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            tilesGrid.ColumnDefinitions.Add(new ColumnDefinition());
            tilesGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var aboutOuter = new StackLayout { Padding = new Thickness(10) };
            Grid.SetRow(aboutOuter, 0);
            Grid.SetColumn(aboutOuter, 0);
            Grid.SetColumnSpan(aboutOuter, 2);
            var aboutStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            aboutStack.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                Text = "About yourself"
            });
            var aboutFrame = new Frame
            {
                BorderColor = Color.Black,
                HasShadow = true,
                CornerRadius = 10,
                Margin = new Thickness(0),
                Padding = new Thickness(10, 5, 5, 10),
                HeightRequest = 120
            };
            Grid.SetRow(aboutFrame, 1);
            aboutTxt = new Label();
            var showAboutTap = new TapGestureRecognizer();
            showAboutTap.Tapped += ShowAbout_Tapped;
            aboutTxt.GestureRecognizers.Add(showAboutTap);
            aboutFrame.Content = aboutTxt;
            aboutStack.Children.Add(aboutFrame);
            var editAboutLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                TextColor = Color.Blue,
                Text = "Edit"
            };
            var editAboutTap = new TapGestureRecognizer();
            editAboutTap.Tapped += Edit_About_Tapped;
            editAboutLabel.GestureRecognizers.Add(editAboutTap);
            aboutStack.Children.Add(editAboutLabel);
            aboutOuter.Children.Add(aboutStack);
            tilesGrid.Children.Add(aboutOuter);

            var settingsColor = Color.FromRgb(1, 68, 123);
            var settingsOuter = new StackLayout { BackgroundColor = settingsColor, Padding = new Thickness(10) };
            Grid.SetRow(settingsOuter, 1);
            Grid.SetColumn(settingsOuter, 0);
            var settingsStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = settingsColor,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            SettingsBtn = new Button
            {
                BackgroundColor = settingsColor,
                Image = "settings.png",
                HeightRequest = 100,
                WidthRequest = 130
            };
            SettingsBtn.Clicked += SettingsBtn_Clicked;
            settingsStack.Children.Add(SettingsBtn);
            settingsStack.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                Text = "Settings"
            });
            settingsOuter.Children.Add(settingsStack);
            tilesGrid.Children.Add(settingsOuter);

            var contactColor = Color.FromRgb(102, 51, 83);
            var contactOuter = new StackLayout { BackgroundColor = contactColor, Padding = new Thickness(10) };
            Grid.SetRow(contactOuter, 1);
            Grid.SetColumn(contactOuter, 1);
            var contactStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = contactColor,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ContactUsBtn = new Button
            {
                BackgroundColor = contactColor,
                Image = "telephone.png",
                HeightRequest = 100,
                WidthRequest = 130
            };
            ContactUsBtn.Clicked += ContactUsBtn_Clicked;
            contactStack.Children.Add(ContactUsBtn);
            contactStack.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                Text = "Contact ElnoVik"
            });
            contactOuter.Children.Add(contactStack);
            tilesGrid.Children.Add(contactOuter);

            var privacyOuter = new StackLayout { BackgroundColor = Color.DarkGoldenrod, Padding = new Thickness(10) };
            Grid.SetRow(privacyOuter, 2);
            Grid.SetColumn(privacyOuter, 0);
            var privacyStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.DarkGoldenrod,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            PrivacyBtn = new Button
            {
                BackgroundColor = Color.DarkGoldenrod,
                Image = "privacy.png",
                HeightRequest = 100,
                WidthRequest = 130
            };
            PrivacyBtn.Clicked += PrivacyBtn_Clicked;
            privacyStack.Children.Add(PrivacyBtn);
            privacyStack.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                Text = "Privacy Policy"
            });
            privacyOuter.Children.Add(privacyStack);
            tilesGrid.Children.Add(privacyOuter);

            var termsOuter = new StackLayout { BackgroundColor = Color.DarkGreen, Padding = new Thickness(10) };
            Grid.SetRow(termsOuter, 2);
            Grid.SetColumn(termsOuter, 1);
            var termsStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.DarkGreen,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            TermsBtn = new Button
            {
                BackgroundColor = Color.DarkGreen,
                Image = "terms.png",
                HeightRequest = 100,
                WidthRequest = 130
            };
            TermsBtn.Clicked += TermsBtn_Clicked;
            termsStack.Children.Add(TermsBtn);
            termsStack.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                Text = "Terms of Service"
            });
            termsOuter.Children.Add(termsStack);
            tilesGrid.Children.Add(termsOuter);

            bodyBorder.Content = new ScrollView { Content = tilesGrid };
            rootGrid.Children.Add(bodyBorder);

            // Contact and follower card
            var infoCard = new Syncfusion.XForms.Cards.SfCardView
            {
                CornerRadius = new Thickness(4),
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(10, 0, 10, 10),
                BorderWidth = 0,
                HasShadow = true,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = Device.Idiom == TargetIdiom.Phone ? 343 : 736
            };
            Grid.SetRow(infoCard, 0);
            infoCard.SetDynamicResource(Syncfusion.XForms.Cards.SfCardView.BackgroundColorProperty, "Gray-White");

            var infoGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                HeightRequest = 90,
                Padding = new Thickness(15, 0, 0, 0)
            };
            infoGrid.RowDefinitions.Add(new RowDefinition());
            infoGrid.RowDefinitions.Add(new RowDefinition());
            infoGrid.RowDefinitions.Add(new RowDefinition());
            infoGrid.RowDefinitions.Add(new RowDefinition());
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            phone = new Label
            {
                FontAttributes = FontAttributes.Bold,
                Text = "0200000000",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(phone, 0);
            Grid.SetColumn(phone, 0);
            infoGrid.Children.Add(phone);

            emailTxt = new Label
            {
                FontAttributes = FontAttributes.Bold,
                Text = "email here email here...",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(emailTxt, 0);
            Grid.SetColumn(emailTxt, 1);
            infoGrid.Children.Add(emailTxt);

            var phoneCaption = new Label
            {
                FontSize = 12,
                Text = "Phone",
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(phoneCaption, 1);
            Grid.SetColumn(phoneCaption, 0);
            phoneCaption.SetDynamicResource(Label.FontFamilyProperty, "Montserrat-Medium");
            phoneCaption.SetDynamicResource(Label.TextColorProperty, "Gray-700");
            infoGrid.Children.Add(phoneCaption);

            var emailCaption = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                Text = "Email",
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(emailCaption, 1);
            Grid.SetColumn(emailCaption, 1);
            emailCaption.SetDynamicResource(Label.FontFamilyProperty, "Montserrat-Medium");
            emailCaption.SetDynamicResource(Label.TextColorProperty, "Gray-700");
            infoGrid.Children.Add(emailCaption);

            followersCnt = new Label
            {
                TextColor = Color.Blue,
                FontAttributes = FontAttributes.Bold,
                Text = "0",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(followersCnt, 2);
            Grid.SetColumn(followersCnt, 0);
            var followersTap = new TapGestureRecognizer();
            followersTap.Tapped += FollowersCnt_Tapped;
            followersCnt.GestureRecognizers.Add(followersTap);
            infoGrid.Children.Add(followersCnt);

            FollowingsCnt = new Label
            {
                TextColor = Color.Blue,
                FontAttributes = FontAttributes.Bold,
                Text = "0",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(FollowingsCnt, 2);
            Grid.SetColumn(FollowingsCnt, 1);
            var followingsTap = new TapGestureRecognizer();
            followingsTap.Tapped += Followings_Tapped;
            FollowingsCnt.GestureRecognizers.Add(followingsTap);
            infoGrid.Children.Add(FollowingsCnt);

            var followersCaption = new Label
            {
                FontSize = 12,
                Text = "Followers",
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(followersCaption, 3);
            Grid.SetColumn(followersCaption, 0);
            followersCaption.SetDynamicResource(Label.FontFamilyProperty, "Montserrat-Medium");
            followersCaption.SetDynamicResource(Label.TextColorProperty, "Gray-700");
            infoGrid.Children.Add(followersCaption);

            var followingsCaption = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                Text = "Followings",
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(followingsCaption, 3);
            Grid.SetColumn(followingsCaption, 1);
            followingsCaption.SetDynamicResource(Label.FontFamilyProperty, "Montserrat-Medium");
            followingsCaption.SetDynamicResource(Label.TextColorProperty, "Gray-700");
            infoGrid.Children.Add(followingsCaption);

            infoCard.Content = infoGrid;
            rootGrid.Children.Add(infoCard);

            Content = new ScrollView { Content = rootGrid };
        }

        /// <summary>
        /// Runs on every appearance in addition to the constructor's call, so the first display
        /// fetches the profile twice.
        /// </summary>
        protected override void OnAppearing()
        {
            InitPage();
        }

        private async void InitPage()
        {
            try
            {
                // If this returns null, the Photo check below throws, and the catch shows the
                // message.
                Profile = await Utils.GetUserProfile(App.CurrentUser.UserId);

                if (string.IsNullOrEmpty(Profile.Photo))
                {
                    // A default image name keeps the URL complete; with ApiUrl "X/" this gives
                    // "X/Images/user.png".
                    Profile.Photo = "user.png";
                }

                ProfileImage = App.ApiUrl + "Images/" + Profile.Photo;
                // The Uri is assigned directly here. new Uri throws for a relative result, which
                // lands in the catch.
                profileImg.Uri = new Uri(ProfileImage);
                ProfileName = Profile.Fullname;

                clientName.Text = Profile.Fullname;
                subscriberType.Text = Profile.SubscriberTypeName;
                phone.Text = Profile.Phone;
                emailTxt.Text = Profile.Email;
                
                aboutTxt.Text = Profile.About;
                followersCnt.Text = Profile.FollowersCount.ToString();
                FollowingsCnt.Text = Profile.FollowingsCount.ToString();

                var _clientShopRequest = await Utils.GetClientShopServiceRequest(App.CurrentUser.UserId);
                // The edit link turns visible only for an existing, approved request, and nothing
                // here hides it again.
                if(_clientShopRequest != null)
                {
                    if (_clientShopRequest.IsApproved)
                    {
                        editProfileTxt.IsVisible = true;
                    }
                }

                // Privacy and Terms taps do nothing until this returns a value.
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
            if (Profile == null) return;
            await DisplayAlert("Biography", Profile.About, "OK");
        }


        [Obsolete]
        private async void Edit_About_Tapped(object sender, EventArgs e)
        {
            if (Profile == null) return;
            await Navigation.PushModalAsync(new EditAboutMe(Profile));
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
            // With Profile null, the lifted comparison is false, so no alert shows. A list "a,b"
            // is displayed as "a" and "b" on separate lines.
            if (Profile?.FollowersCount >= 0 && !string.IsNullOrEmpty(Profile.FollowersArray))
                DisplayAlert("Your Followers", Profile.FollowersArray.Replace(",", "\n"), "OK");
        }

        private void Followings_Tapped(object sender, EventArgs e)
        {
            if (Profile?.FollowingsCount >= 0 && !string.IsNullOrEmpty(Profile.FollowingsArray))
                DisplayAlert("Your Followings", Profile.FollowingsArray.Replace(",", "\n"), "OK");
        }



        private async void PrivacyBtn_Clicked(object sender, EventArgs e)
        {
            if (Settings == null) return;
            // PrivacyPage is shared; it receives the settings text and the title to show.
            await Navigation.PushModalAsync(new NavigationPage(new PrivacyPage(Settings.Privacy, "Privacy")));
        }

        private async void TermsBtn_Clicked(object sender, EventArgs e)
        {
            if (Settings == null) return;
            // Same page as Privacy, given the terms text instead.
            await Navigation.PushModalAsync(new NavigationPage(new PrivacyPage(Settings.TermsAndConditions, "Terms of Service")));
        }

        private async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new EditBioData()));
        }
    }
}
