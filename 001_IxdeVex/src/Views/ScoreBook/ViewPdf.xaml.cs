/*
 * Displays a score-book PDF by decrypting its stored encrypted file into a new copy on a
 * background thread, then pointing the page's viewer at that copy. On iOS the viewer loads the
 * path directly, and on Android it loads through a bundled pdf.js viewer page. If decryption
 * reports failure, an action sheet offers to download the file again. The screen stays on while
 * the page is shown, and leaving the page calls Utils.DeleteUnwantedFiles and turns the screen
 * lock back off.
 */
using Acr.UserDialogs;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.ScoreBook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewPdf : ContentPage
    {
        public ScoreBookItemModel PdfFile { get; set; }
        public string TempFileUrl { get; set; }
        public string PdfFileUrl { get; set; }
        public bool TryDecrypt { get; set; }

        public ViewPdf(ScoreBookItemModel file)
        {
            InitializeComponent();

            title.Text = file.Title;
            PdfFile = file;

            InitPage();
            Xamarin.Essentials.DeviceDisplay.KeepScreenOn = true;
        }

        private async void InitPage()
        {
            try
            {
                // Decryption runs off the UI thread, and TryDecrypt and PdfFileUrl are read only
                // after the await, so by then they hold its results.
                await Task.Run(() => DecryptToTempFile());
                if (!TryDecrypt)
                {
                    var options = new ActionSheetConfig();
                    options.SetTitle("Sorry, there was a problem with this file download.");
                    options.Add("Download file now", () => RestoreFile(), "grp.png");
                    options.Add("Close", null, "close.png");
                    UserDialogs.Instance.ActionSheet(options);
                }
                else
                if (Device.RuntimePlatform == Device.iOS)
                {
                    pdfView.Source = PdfFileUrl;
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    // The path is URL-encoded because it becomes the file query parameter of the
                    // viewer URL, where raw slashes or spaces would break the query.
                    pdfView.Source = "file:///android_asset/pdfjs/web/viewer.html?file=" + WebUtility.UrlEncode(PdfFileUrl);
                }
            }
            catch (Exception e)
            {
                await DisplayAlert("Error", "PDF viewer failed", "OK");
            }
        }

        private void RestoreFile()
        {
            // When offline, the restore page is not opened and only an alert is shown.
            if (!App.IsConnected())
            {
                DisplayAlert("No connection", "No connection to server. Please check your internet connection", "OK");
                return;
            }
            Navigation.PushModalAsync(new RestoreFile(PdfFile));
        }

        protected override void OnAppearing()
        {
            Xamarin.Essentials.DeviceDisplay.KeepScreenOn = true;
        }

        protected override void OnDisappearing()
        {
            Utils.DeleteUnwantedFiles();
            Xamarin.Essentials.DeviceDisplay.KeepScreenOn = false;
        }

        private void DecryptToTempFile()
        {
            var basePath = Utils.GetBasePath();
            var fileName = basePath + "/ElnoVik/" + PdfFile.EncryptedFile;
            var file = new FileInfo(fileName);
            var newFileExt = file.Extension;
            // Using the current tick count gives each decrypted copy a distinct name, such as
            // DEC_<ticks>.pdf for a .pdf source, and the name keeps the encrypted file's
            // extension.
            var filenameTemp = "DEC_" + DateTime.Now.Ticks + newFileExt;
            var fileOutput = basePath + "/ElnoVik/" + filenameTemp;
            // Both paths are set even when decryption fails, so InitPage must check TryDecrypt
            // before it uses them.
            TryDecrypt = EncryptorDemo.DecryptFile(fileName, fileOutput);
            PdfFileUrl = fileOutput;
            TempFileUrl = fileOutput;
        }
    }
}
