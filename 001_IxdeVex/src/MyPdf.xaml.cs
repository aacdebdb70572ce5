/*
 * Shows a single fixed PDF, given by web address, in the page's pdfView control; only on Android
 * is that address assigned and zoom configured, so on iOS the view gets no source.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPdf : ContentPage
    {
        public MyPdf()
        {
            InitializeComponent();

            string pdfUrl = "https://sheetlibrary.example/Images/735029637392839115656250Me-kra-Cantat-No-4.pdf";

            if (Device.RuntimePlatform == Device.iOS)
            {
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                pdfView.Uri = pdfUrl;
                // Pinch zooming is enabled while the on-screen zoom buttons stay hidden.
                pdfView.On<Xamarin.Forms.PlatformConfiguration.Android>().EnableZoomControls(true);
                pdfView.On<Xamarin.Forms.PlatformConfiguration.Android>().DisplayZoomControls(false);
            }
        }
    }
}
