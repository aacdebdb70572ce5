/*
 * Shows one score: the constructor keeps the given ScoreModel, puts its title in the title label
 * and, on Android only, loads its first page into pdfView from App.ApiUrl.
 */
using PCLStorage;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenScore : ContentPage
    {
        public ScoreModel score { get; set; }
        public OpenScore(ScoreModel model)
        {
            InitializeComponent();
            score = model;

            title.Text = score.Title;

            if (Device.RuntimePlatform == Device.Android) //Android
            {
                pdfView.Uri = App.ApiUrl + "Images/" + score.FirstPage;
                // Pinch zoom stays enabled while the on-screen zoom buttons stay hidden.
                pdfView.On<Android>().EnableZoomControls(true);
                pdfView.On<Android>().DisplayZoomControls(false);
            }

        }
    }
}
