/*
 * Shows a document page titled by the caller, building the file address from App.ApiUrl plus
 * "Images/" and the given name, then setting it up differently on iOS and Android.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using static Xamarin.Essentials.Permissions;

namespace IxdeVex.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacySimple : ContentPage
    {
        public string FileName { get; set; }

        public PrivacySimple(string fileName, string _title)
        {
            try
            {
                // If any step fails, later steps are skipped, and the message is shown in an alert
                // that is not awaited.
                InitializeComponent();

                FileName = fileName;
                title.Text = _title;

                var pdfUrl = App.ApiUrl + "Images/" + FileName;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    pdfView.Source = pdfUrl;
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    // On platforms other than iOS and Android, no address is assigned and nothing
                    // loads.
                    pdfView.Uri = pdfUrl;
                    pdfView.On<Xamarin.Forms.PlatformConfiguration.Android>().EnableZoomControls(true);
                    pdfView.On<Xamarin.Forms.PlatformConfiguration.Android>().DisplayZoomControls(false);
                }
            }
            catch (Exception ex) { DisplayAlert("Error", ex.Message, "OK"); }
        }
    }
}
