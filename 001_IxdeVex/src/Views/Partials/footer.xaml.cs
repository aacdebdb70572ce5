/*
 * Code-behind for a footer bar built as a StackLayout, with one handler per tap; only the store
 * handler acts, opening the shop page modally.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.Partials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class footer : StackLayout
    {
        public footer()
        {
            InitializeComponent();
        }

        void Home_Tapped(Object sender,EventArgs e)
        {
        }

        void Store_Tapped(Object sender, EventArgs e)
        {
            // Each tap creates a new MyShopHome page; the returned task is not awaited, so the
            // handler returns before the page appears.
            Navigation.PushModalAsync(new MyShopHome());
        }

        void Alert_Tapped(Object sender, EventArgs e)
        {
        }

        void Group_Tapped(Object sender, EventArgs e)
        {
        }

        void Profile_Tapped(Object sender, EventArgs e)
        {
        }
    }
}
