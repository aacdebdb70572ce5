/*
 * Downloads one score book file from the server, encrypts it into a new file, stores the encrypted
 * name in the local SQLite database, deletes the plain download, and then lets the user open it.
 * The constructor subscribes to the downloader's completion event and starts InitPage, which
 * starts a one-shot progress timer and requests every entry in Files. Each completion event is
 * counted, and once the count reaches the list size the handler runs SaveToDBAndEncryptFiles and
 * the deletions. The timer only animates the bar until AllDownloadsCompleted is set, and Retry
 * resets the error state and reruns InitPage.
 */
using Plugin.LocalNotifications;
using IxdeVex.interfaces;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.ScoreBook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestoreFile : ContentPage
    {
        /// <summary>
        /// Static, so every new page replaces the connection that all instances share.
        /// </summary>
        private static SQLiteAsyncConnection _connection;
        public ScoreBookItemModel File { get; set; }
         public bool ErrorInDownload { get; set; }

        private IDownloader downloader = DependencyService.Get<IDownloader>();

        /// <summary>
        /// Fires once, five seconds after each Start, because AutoReset is turned off in InitPage.
        /// </summary>
        public System.Timers.Timer progressTimer = new System.Timers.Timer(TimeSpan.FromSeconds(5).TotalMilliseconds);
        public List<string> Files { get; set; }
        /// <summary>
        /// Static and reset in InitPage, so the completed-download count is shared by all instances
        /// of this page.
        /// </summary>
        static public int TotalFilesCount { get; set; }
        public bool AllDownloadsCompleted { get; set; }

        public RestoreFile(ScoreBookItemModel model)
        {
            InitializeComponent();
            File = model;
            ErrorInDownload = false;
            AllDownloadsCompleted = false;
            Files = new List<string>() { model.ServerReference};

            _connection = DependencyService.Get<ISQLiteDb>().GetConnection();

            // Detached again in OnDisappearing so the shared downloader stops calling this page.
            downloader.OnFileDownloaded += Downloader_OnFileDownloaded;

            InitPage();

        }

        protected override void OnDisappearing()
        {
            downloader.OnFileDownloaded -= Downloader_OnFileDownloaded;
        }

        /// <summary>
        /// The timer restarts itself on each tick, so the bar keeps creeping until completion. It
        /// adds 0.05, but if that would reach 0.7 it adds 0.01 instead. For example, 0.65 moves to
        /// 0.66 rather than 0.70, so past 0.65 the bar advances by 0.01 every five seconds.
        /// </summary>
        private void updateProgressBar(Object source, ElapsedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (AllDownloadsCompleted)
                {
                    progressBarCtrl.Progress = 1;
                    BackBtn.IsEnabled = true;
                    return;
                }

                double progress = progressBarCtrl.Progress;
                double newProgress = progress + .05;

                if(newProgress >= .7)
                {
                    newProgress = progress + .01;
                }

           
                progressBarCtrl.Progress = newProgress;
                progressTimer.Start();
            });
        }

        private async void InitPage()
        {
            try
            {
                await Task.Delay(1000);

                TotalFilesCount = 0;

                // RetryBtn_Clicked detaches this handler before calling InitPage again, which
                // keeps only one subscription.
                progressTimer.Elapsed += updateProgressBar;
                progressTimer.AutoReset = false;
                progressTimer.Start();

                foreach (var file in Files)
                {
                    var downLoadUrl = $@"{App.ApiUrl}/Images/" + file;
                   
                    // Results arrive through Downloader_OnFileDownloaded, not from this call. The
                    // folder name matches the paths used by DeleteFile and
                    // SaveToDBAndEncryptFiles.
                    downloader.DownloadFile(downLoadUrl, "ElnoVik");
                }

            }
            catch(Exception ex)
            {
                ErrorInDownload = true;
                messageTxt.Text = "Download failed, please try again";
                await DisplayAlert("Error", ex.Message, "OK");
                RetryBtn.IsVisible = true;
            }
        }


        private async void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            try
            {

                // In this branch only an alert is shown; ErrorInDownload stays false and the retry
                // button stays hidden.
                if (!e.FileSaved && !App.IsConnected())
                {
                    await DisplayAlert("No connection", "Connection to server failed", "OK");
                    return;
                }

                if (e.FileSaved)
                {
                    TotalFilesCount += 1;

                    // Equivalent to TotalFilesCount >= Files.Count(). With the single file set in
                    // the constructor, the first saved event finishes the flow.
                    if (Files.Count() == TotalFilesCount || TotalFilesCount > Files.Count())
                    {
                        progressBarCtrl.Progress = .6;
                        await Task.Delay(3000);

                        await SaveToDBAndEncryptFiles();

                        progressBarCtrl.Progress = .7;
                        await Task.Delay(3000);

                        foreach (var item in Files)
                        {
                            DeleteFile(item);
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
                    await DisplayAlert("Download Error", $"Error encountered in file download. Possible causes are as follows:\n1. Unstable internet connection\n2.App does not have the necessary permission to access your storage device", "OK");
                    RetryBtn.IsVisible = true;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }


        /// <summary>
        /// Builds the same path under the base folder that the downloader wrote to.
        /// </summary>
        public static void DeleteFile(string fileName)
        {
            System.IO.File.Delete(Utils.GetBasePath() + "/ElnoVik/" + fileName);
        }

        /// <summary>
        /// Works on the plain downloads, which the handler deletes afterwards, so it must finish
        /// before DeleteFile runs.
        /// </summary>
        async Task SaveToDBAndEncryptFiles()
        {
            string basePath = Utils.GetBasePath();

            Random rnd = new Random();

            foreach (var fileName in Files)
            {
                string decryptedFilePath = basePath + "/ElnoVik/" + fileName;

                //Extract extension from original file
                FileInfo fileInfo = new FileInfo(decryptedFilePath);
                string extension = fileInfo.Extension;

                //get Encrypted name
                string finalName = $"ENC_{fileName.Substring(0, 5)}_{rnd.Next(100000, 999999)}";
                string encryptedFilePath = basePath + "/ElnoVik/" + $"{finalName}{extension}";

                //Encrypt and save
                EncryptorDemo.EncryptFile(decryptedFilePath, encryptedFilePath);

                //save the encrypted file name on the db
                File.EncryptedFile = $"{finalName}{extension}";
                // Looks the row up by the model's Id. If no row exists, only the in-memory model
                // keeps the encrypted name.
                var scoreBook = await _connection.Table<ScoreBookItem>()
                .Where(x => x.Id == File.Id)
                .FirstOrDefaultAsync();

                if (scoreBook != null)
                {
                    scoreBook.EncryptedFileName = $"{finalName}{extension}";

                    await _connection.UpdateAsync(scoreBook);
                    
                }
            }

        }

        private void RetryBtn_Clicked(object sender, EventArgs e)
        {
            ErrorInDownload = false;
            RetryBtn.IsVisible = false;
            progressTimer.Elapsed -= updateProgressBar;
            InitPage();
        }

        void BackBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            // A case-insensitive check for a "pdf" ending opens the PDF viewer; any other
            // reference opens the sound player.
            if (File.ServerReference.ToLower().EndsWith("pdf"))
            {
                Navigation.PushModalAsync(new NavigationPage(new ViewPdf(File)));
            }
            else
            {
                Navigation.PushModalAsync(new NavigationPage(new PlaySound(File)));
            }
        }
    }
}
