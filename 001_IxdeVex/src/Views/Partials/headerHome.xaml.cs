/*
 * Code-behind for a header view that reads App.CurrentUser, which must be set before it is built.
 * For users whose subscriber type id exceeds 1, it swaps the subscribe area for the username and
 * subscriber type name. Its handlers open a subscription page modally or close the top modal page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Partials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class headerHome
    {
        public headerHome()
        {
            InitializeComponent ();
            // Ids of 1 or below keep the subscribe content from the XAML markup.
            if (App.CurrentUser.SubscriberTypeId > 1)
            {
                subscribeStack.IsVisible = false;
                // Clears the markup's own children so only the two labels remain.
                subscribeStack.Children.Clear();
                subscribeStack.Children.Add(new Label
                {
                    Text = App.CurrentUser.Username, FontAttributes = FontAttributes.Bold,
                    TextColor = Color.White,
                    Margin = new Thickness(0,1,5,5)
                });
                subscribeStack.Children.Add(new Label
                {
                    Text = Utils.GetSubsctiberTypeName(App.CurrentUser.SubscriberTypeId), FontAttributes = FontAttributes.Italic,
                    TextColor = Color.White,
                });

                // Shown again only after both labels are in place.
                subscribeStack.IsVisible = true;


            }
        }

        private void SubscribeBtn_OnClicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new NavigationPage(new Subscibe()));
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
