/*
 * Downloads every pending gift score, then stores each one encrypted in the local SQLite score
 * book and reports the sales as redeemed to the server. InitPage only starts the downloads;
 * completion arrives through the downloader's OnFileDownloaded event, which increments the static
 * TotalFilesCount. When that count equals Files.Count, the handler encrypts each file, inserts a
 * ScoreBookItem row, deletes the plain downloads, and calls the redeem API. ErrorInDownload makes
 * a burst of failures show one alert, and Retry clears it and restarts every download. The handler
 * is subscribed in the constructor before downloads start and removed in OnDisappearing.
 */
using Plugin.LocalNotifications;
using IxdeVex.interfaces;
using IxdeVex.Views.BottomNav;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.ScoreBook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownloadToScoreBook : ContentPage
    {
        public List<PendingGiftScores> Files { get; set; }
        /// <summary>
        /// Number of successful download events; it is static, so every instance shares it, and
        /// InitPage resets it to zero before any download starts.
        /// </summary>
        public static int TotalFilesCount { get; set; }
        /// <summary>
        /// Set by the first failed download so that later failures in the same attempt show no
        /// further alerts.
        /// </summary>
        public bool ErrorInDownload { get; set; }
        IDownloader downloader = DependencyService.Get<IDownloader>();
        private static SQLiteAsyncConnection _connection;
        public Timer progressTimer = new Timer(TimeSpan.FromSeconds(5).TotalMilliseconds);
        public DownloadToScoreBook(List<PendingGiftScores> _files)
        {
            InitializeComponent();
            Files = _files;
            ErrorInDownload = false;
            _connection = DependencyService.Get<ISQLiteDb>().GetConnection();
            // Subscribed before InitPage runs so that no completion event can arrive unhandled.
            downloader.OnFileDownloaded += OnFileDownloaded;
            InitPage();
        }
        protected override void OnDisappearing()
        {
            progressTimer.Dispose();
            downloader.OnFileDownloaded -= OnFileDownloaded;
        }

        /// <summary>
        /// As an async void method it must catch its own exceptions, which then surface through the
        /// alert. Each DownloadFile call only starts a download, so the loop finishes before the
        /// files arrive, spaced two seconds apart.
        /// </summary>
        private async void InitPage()
        {
            try
            {
                await Task.Delay(2000);
                TotalFilesCount = 0;
                // Progress creeps up before any file arrives; with three files it reaches 0.05,
                // then jumps to 0.4 once all are saved.
                progressBarCtrl.Progress += 0.02;
                foreach (var item in Files)
                {
                    progressBarCtrl.Progress += 0.01;
                    await Task.Delay(2000);
                    var url = App.ApiUrl + "Images/" + item.ServerUrl;
                    downloader.DownloadFile(url, "ElnoVik");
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
        /// Runs only after every file is saved, since each step reads the downloaded file from the
        /// ElnoVik folder.
        /// </summary>
        private async Task SaveToDBAndEncryptFiles()
        {
            var rootPath = Utils.GetBasePath();
            Random rnd = new Random();
            foreach (var s in Files)
            {
                string filePath = rootPath + "/ElnoVik/" + s.ServerUrl;
                System.IO.FileInfo fi = new System.IO.FileInfo(filePath);
                var fileExt = fi.Extension;
                // ServerUrl needs at least five characters or Substring throws; "abcde123.pdf"
                // could become "ENC_abcde_482915", because Next excludes its upper bound and so
                // always yields six digits.
                var encryptedFileName = "ENC_" + s.ServerUrl.Substring(0, 5) + "_" + rnd.Next(100000, 999999).ToString();
                var encryptedFilePath = rootPath + "/ElnoVik/" + encryptedFileName + fileExt;
                EncryptorDemo.EncryptFile(filePath, encryptedFilePath);
                ScoreBookItem item = new ScoreBookItem
                {
                    AmountPaid = 0,
                    CardExpiryDate = null,
                    CreatedDate = DateTime.Now.ToString(),
                    DebitPhoneNumber = null,
                    CardName = null,
                    CardNumber = null,
                    CCV = null,
                    PaidBy = null,
                    Price = 0,
                    ScoreId = s.ScoreId.ToString(),
                    Discount = 0,
                    ResourceServerReference = s.ServerUrl,
                    Title = s.ScoreTitle,
                    Expiry = null,
                    EncryptedFileName = encryptedFileName + fileExt,
                    GenreId = s.GenreId
                };
                // One row per file, saved under the encrypted name that DeleteFile leaves in
                // place.
                await _connection.InsertAsync(item);
            }
        }

        public static void DeleteFile(string fileName)
        {
            System.IO.File.Delete(Utils.GetBasePath() + "/ElnoVik/" + fileName);
        }
        private async void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            try
            {
                // A failure while offline returns here without setting ErrorInDownload or showing
                // the Retry button.
                if (!e.FileSaved && !App.IsConnected())
                {
                    await DisplayAlert("No connection", "Connection to server failed", "OK");
                    return;
                }
                if (e.FileSaved)
                {
                    TotalFilesCount++;
                    // With three files, only the third saved event gets past this check and
                    // finishes the batch.
                    if(Files.Count() == TotalFilesCount)
                    {
                        progressBarCtrl.Progress = 0.4;
                        await Task.Delay(3000);

                        //Task save to sqlite and encrypt files

                        await SaveToDBAndEncryptFiles();
                       
                        progressBarCtrl.Progress = 0.7;
                        await Task.Delay(3000);

                        //delete from phone

                        List<Guid> ids = new List<Guid>();
                        // Plain copies are deleted only after their encrypted copies and rows
                        // exist; Guid.Parse throws on an Id that is not a GUID, and the catch
                        // below then shows that error.
                        foreach (var item in Files)
                        {
                            ids.Add(Guid.Parse(item.Id));
                            DeleteFile(item.ServerUrl);
                        }

                        //call api to mark as  downloaded
                        await Utils.MarkAsRedeemed(new MarkSalesAsRedeemed
                        {
                            ClientId = App.CurrentUser.UserId,
                            SaleIds = ids
                        });
                        messageTxt.Text = "Success! All downloads completed";
                        BackBtn.IsEnabled = true;
                        progressBarCtrl.Progress = 1;
                    }
                }
                else if (!ErrorInDownload)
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
            // Starts over with every file, not just the ones that failed, because InitPage resets
            // the counter.
            InitPage();
        }
        private async void BackBtn_Clicked(object sender, EventArgs e)
        {
            // Opens the bottom navigation page at tab index 0 as a modal.
            await Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));
        }
    }
}
