/*
 * Downloads a purchased score's files, then encrypts each one, records it in the local SQLite
 * database and removes the plain copy. InitPage starts one download per name in Files and does not
 * wait for them to finish. Each finished download is reported through the downloader's
 * OnFileDownloaded event to FileDownloaded. That handler counts the saved files in the static
 * TotalFilesCount. Once the count reaches Files.Count, it runs the encrypt-and-record step,
 * deletes the originals and enables the back button.
 */
using IxdeVex.interfaces;
using IxdeVex.Views.BottomNav;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownloadFiles : ContentPage
    {
        /// <summary>
        /// File names on the server, reused for the request URL, the local path and the completion
        /// count.
        /// </summary>
        public List<string> Files { get; set; }
        static SQLiteAsyncConnection _connection;
        private ScoreModel score;
        private PurchaseModel purchase { get; set; }
        private IDownloader downloader = DependencyService.Get<IDownloader>();
        public Timer progressTimer = new Timer(TimeSpan.FromSeconds(5).TotalMilliseconds);
        /// <summary>
        /// Static, so the count is shared by every instance of this page; InitPage resets it to
        /// zero before each round of downloads.
        /// </summary>
        public static int TotalFilesCount { get; set; }
        public bool ErrorInDownload { get; set; }
        public bool AllDownloadsCompleted { get; set; }
        public DownloadFiles(List<string> _files, ScoreModel _score, PurchaseModel _purchase)
        {
            InitializeComponent();
            Files = _files;
            ErrorInDownload = false;
            purchase = _purchase;
            score = _score;
            AllDownloadsCompleted = false;
            _connection = DependencyService.Get<ISQLiteDb>().GetConnection();
            // Subscribed before InitPage starts any download, so no completion event can arrive
            // unhandled.
            downloader.OnFileDownloaded += FileDownloaded;
            InitPage();
        }
        protected override void OnDisappearing()
        {
            this.progressTimer.Dispose();
            // Detaching the handler keeps later download events from updating this page after it
            // has left the screen.
            downloader.OnFileDownloaded -= FileDownloaded;
        }
        /// <summary>
        /// Starts the downloads two seconds apart, adding 0.01 to the progress bar for each one;
        /// three files reach 0.03 about seven seconds after the page opens. The catch only sees
        /// exceptions thrown while starting requests, since results arrive later through
        /// FileDownloaded.
        /// </summary>
        async void InitPage()
        {
            try
            {
                await Task.Delay(1000);
                TotalFilesCount = 0;
                foreach (var item in Files)
                {
                    progressBarCtrl.Progress += 0.01;
                    await Task.Delay(2000);
                    string requestUrl = App.ApiUrl + "/Images/" + item;
                    downloader.DownloadFile(requestUrl, "ElnoVik");
                }
            }
            catch (Exception ex)
            {
                ErrorInDownload = true;
                messageTxt.Text = "Download failed, please try again";
                await DisplayAlert("Error", ex.Message, "OK");
                RetryBtn.IsVisible = true;
            }
        }
        /// <summary>
        /// Must run before DeleteFile, because it reads the downloaded originals. For "song01.pdf"
        /// the encrypted copy gets a name like "ENC_song0_482913.pdf". A name shorter than five
        /// characters makes Substring throw, which ends in FileDownloaded's catch.
        /// </summary>
        async Task SaveToDBAndEncryptFiles()
        {
            string basePath = Utils.GetBasePath();
            Random rnd = new Random();
            foreach (string item in Files)
            {
                string inputPath = $"{basePath}/ElnoVik/{item}";
                FileInfo info = new FileInfo(inputPath);
                string extension = info.Extension;
                var filename = $"ENC_{item.Substring(0, 5)}_{rnd.Next(100000, 999999)}";
                string encryptPath = $"{basePath}/ElnoVik/{filename}{extension}";
                EncryptorDemo.EncryptFile(inputPath, encryptPath);
                var scoreBookItem = new ScoreBookItem
                {
                    AmountPaid = purchase.TotalAmtDue,
                    CardExpiryDate = purchase.CardExpDate,
                    CreatedDate = DateTime.Now.ToString(),
                    DebitPhoneNumber = purchase.MomoNumber,
                    CardName = purchase.CardName,
                    CardNumber = purchase.CardNumber,
                    CCV = purchase.CardCVV,
                    PaidBy = purchase.PayBy,
                    Price = purchase.Discount + purchase.TotalAmtDue,
                    ScoreId = score.ScoreId.ToString(),
                    Discount = purchase.Discount,
                    ResourceServerReference = item,
                    Title = score.Title,
                    Expiry = purchase.CardExpDate,
                    EncryptedFileName = filename + extension,
                    GenreId = score.GenreId
                };
                // One row per file; all rows share the same purchase and score details.
                await _connection.InsertAsync(scoreBookItem);
            }
        }
        public static void DeleteFile(string fileName)
        {
            string basePath = Utils.GetBasePath();
            File.Delete($"{basePath}/ElnoVik/{fileName}");
        }
        async void FileDownloaded(object sender, DownloadEventArgs e)
        {
            try
            {
                // A failed save while offline only shows an alert and returns, without setting
                // ErrorInDownload or showing RetryBtn.
                if (!e.FileSaved && !App.IsConnected())
                {
                    await DisplayAlert("No connection", "Connection to server failed", "OK");
                    return;
                }
                if (e.FileSaved)
                {
                    TotalFilesCount++;
                    // Equality makes the final step run once, on the event that brings the count
                    // up to the number of files.
                    if (Files.Count == TotalFilesCount)
                    {
                        progressBarCtrl.Progress = 0.4;
                        await Task.Delay(3000);
                        await SaveToDBAndEncryptFiles();
                        progressBarCtrl.Progress = 0.7;
                        await Task.Delay(3000);
                        foreach (string file in Files)
                        {
                            DeleteFile(file);
                        }
                        AllDownloadsCompleted = true;
                        messageTxt.Text = "Success! All downloads completed";
                        BackBtn.IsEnabled = true;
                        progressBarCtrl.Progress = 1;
                    }
                }
                else
                {
                    ErrorInDownload = true;
                    messageTxt.Text = "Download failed, please try again";
                    await DisplayAlert("Download Error", "Error encountered in file download. Possible causes are as follows:\n1. Unstable internet connection\n2.App does not have the necessary permission to access your storage device", "OK");
                    RetryBtn.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void RetryBtn_Clicked(object sender, EventArgs e)
        {
            ErrorInDownload = false;
            RetryBtn.IsVisible = false;
            // Restarts every download from the first file, and the saved count starts again from
            // zero.
            InitPage();
        }

        private async void BackBtn_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));
        }
    }
}
