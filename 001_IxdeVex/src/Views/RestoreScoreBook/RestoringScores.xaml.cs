/*
 * Restores purchased scores: it downloads each item's file into the ElnoVik folder, hands it to
 * EncryptorDemo.EncryptFile under a new name, stores a ScoreBookItem row in SQLite, then deletes
 * the downloaded file. InitPage starts the downloads, and the FileDownloaded callback counts
 * successes in the static TotalFilesCount. Only when that count equals ScoreItems.Count does it
 * run SaveToDBAndEncryptFiles and the deletions, then enable the Back button. After the first
 * failed download it shows an alert and the Retry button, which calls InitPage again.
 */
using IxdeVex.interfaces;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.RestoreScoreBook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestoringScores : ContentPage
    {
        /// <summary>
        /// Each entry leads to one download request, one new file and one database row; its count
        /// decides when processing begins.
        /// </summary>
        public List<ScoreBookPurchaseModel> ScoreItems { get; set; }
        /// <summary>
        /// Static, so it is shared by every instance of this page, and each constructor replaces
        /// it.
        /// </summary>
        private static SQLiteAsyncConnection _connection;
        /// <summary>
        /// Static, so every instance shares this count; InitPage resets it to zero before
        /// requesting downloads.
        /// </summary>
        public static int TotalFilesCount { get; set; }
        /// <summary>
        /// Lets FileDownloaded alert only once per attempt; RetryBtn_OnClicked clears it.
        /// </summary>
        public bool ErrorInDownload { get; set; }
        public bool AllDownloadsCompleted { get; set; }

        /// <summary>
        /// This is the global downloader instance, so a handler attached here stays attached until
        /// it is removed in OnDisappearing.
        /// </summary>
        IDownloader downloader =
            DependencyService.Get<IDownloader>(DependencyFetchTarget.GlobalInstance);

        public RestoringScores(List<ScoreBookPurchaseModel> _items)
        {
            InitializeComponent();
            ScoreItems = _items;
            ErrorInDownload = false;
            AllDownloadsCompleted = false;

            _connection = DependencyService.Get<ISQLiteDb>().GetConnection();

            //register a callback to be applied when file is downloaded
            downloader.OnFileDownloaded += FileDownloaded;
            // InitPage is async void, so the constructor returns without waiting for the
            // downloads.
            InitPage();
        }

        protected override void OnDisappearing()
        {
            // Detaches the handler so later download results no longer reach this page.
            downloader.OnFileDownloaded -= FileDownloaded;
            progressBarCtrl.Progress = 0;

        }

        private async void InitPage()
        {
            try
            {
                await Task.Delay(1000);
                // Resetting here lets a retry count from zero, because a retry asks for every item
                // again.
                TotalFilesCount = 0;
                // Iterates over a copy, so changes to ScoreItems don't disturb this loop.
                foreach (var item in ScoreItems.ToList())
                {
                    var downloadUrl = App.ApiUrl + "/Images/" + item.FileUrl;

                    //start the file download process
                    downloader.DownloadFile(downloadUrl, "ElnoVik");
                    // Adds 0.01 per request, so five items bring the bar to 0.05.
                    progressBarCtrl.Progress += 0.01;
                }

            }
            catch (Exception e)
            {
                ErrorInDownload = true;
                messageTxt.Text = "Download failed, please try again";
                await DisplayAlert("Error", e.Message, "OK");
                RetryBtn.IsVisible = true;
            }
        }

        /// <summary>
        /// Gives each file a name made of "ENC_", the first five characters of FileUrl, "_" and a
        /// random number, plus the original extension. For example, "abcdefg.pdf" with id 123456
        /// becomes "ENC_abcde_123456.pdf". A FileUrl shorter than five characters makes Substring
        /// throw.
        /// </summary>
        async Task SaveToDBAndEncryptFiles()
        {
            string _basePath = Utils.GetBasePath();

            Random rnd = new Random();

            foreach (var s in ScoreItems)
            {
                string filePath = _basePath + "/ElnoVik/" + s.FileUrl;
                var sourceFile = new FileInfo(filePath);
                string ext = sourceFile.Extension;
                string encryptedFileName = "ENC_"+s.FileUrl.Substring(0, 5) + "_";
                // The upper bound is exclusive, so the id is always six digits, from 100000 to
                // 999998.
                int id = rnd.Next(100000, 999999);
                encryptedFileName += id.ToString();
                string destFilePath = _basePath + "/ElnoVik/" + encryptedFileName + ext;

                EncryptorDemo.EncryptFile(filePath, destFilePath);
                
                
                ScoreBookItem newItem = new ScoreBookItem
                {
                    AmountPaid = s.AmountDue ?? decimal.Zero,
                    CardExpiryDate = null,
                    CreatedDate = DateTime.Now.ToString(),
                    DebitPhoneNumber = s.DebitNumber,
                    CardName = s.CardName,
                    CardNumber = s.CardNumber,
                    CCV = "",
                    PaidBy = s.PaidBy,
                    Price = (s.Discount ?? decimal.Zero) + (s.AmountDue ?? decimal.Zero),
                    ScoreId = s.ScoreId.ToString(),
                    Discount = decimal.Zero,
                    ResourceServerReference = s.FileUrl,
                    Title = s.ScoreTitle,
                    Expiry = s.Expiry,
                    EncryptedFileName = encryptedFileName + ext,
                    GenreId = s.GenreId
                };

                // EncryptedFileName points at the new local file, while ResourceServerReference
                // keeps the server file name.
                await _connection.InsertAsync(newItem);

                progressBarCtrl.Progress += 0.01;
                await Task.Delay(3000);
            }
        }

        public static void DeleteFile(string fileName)
        {
            string _basePath = Utils.GetBasePath();

            string filePath = _basePath + "/ElnoVik/" + fileName;

            File.Delete(filePath);
        }

        private async void FileDownloaded(Object sender, DownloadEventArgs e)
        {
            try
            {
                // A failure while offline only shows an alert; it neither sets ErrorInDownload nor
                // shows Retry.
                if (!e.FileSaved && !App.IsConnected())
                {
                    await DisplayAlert("No connection", "Connection to server failed", "OK");
                    return;
                }
                if (e.FileSaved)
                {
                    TotalFilesCount++;
                    // With three items, the third successful download starts the save and delete
                    // stage.
                    if (ScoreItems.Count() == TotalFilesCount)
                    {
                        //save to db
                        await SaveToDBAndEncryptFiles();
                        // The bar jumps to 0.6, then rises 0.01 per deleted file before being set
                        // to 1.
                        progressBarCtrl.Progress = 0.6;
                        await Task.Delay(3000);

                        foreach (var item in ScoreItems)
                        {
                            DeleteFile(item.FileUrl);
                            progressBarCtrl.Progress += 0.01;
                            await Task.Delay(3000);
                        }
                        AllDownloadsCompleted = true;
                        messageTxt.Text = "Success! All downloads completed";
                        BackBtn.IsEnabled = true;
                        progressBarCtrl.Progress = 1;
                    }
                }
                else if (!ErrorInDownload)
                {
                    ErrorInDownload = true;
                    messageTxt.Text = "Download failed, please try again";
                    await DisplayAlert("Download Error",
                        "Error encountered in file download. Possible causes are as follows:\n" +
                        "1. Unstable internet connection\n2.App does not have the necessary permission to access your storage device",
                        "OK");
                    RetryBtn.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from saving or deleting arrive here; the page then shows neither the
                // success message nor Retry.
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void RetryBtn_OnClicked(object sender, EventArgs e)
        {
            ErrorInDownload = false;
            RetryBtn.IsVisible = false;
            InitPage();
        }

        private async void BackBtn_OnClicked(object sender, EventArgs e)
        {
            // Opens the bottom navigation page modally, passing 0.
            await Navigation.PushModalAsync(
                new NavigationPage(new BottomNav.BottomNavigationPage(0)));
        }
    }
}
