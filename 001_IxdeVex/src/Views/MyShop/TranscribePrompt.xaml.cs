/*
 * A Xamarin.Forms page whose layout comes from its XAML markup, compiled at build time.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.MyShop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TranscribePrompt : ContentPage
    {
        public TranscribePrompt()
        {
            // Builds the controls declared in XAML; none of them exist before this call.
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }
    }
}
