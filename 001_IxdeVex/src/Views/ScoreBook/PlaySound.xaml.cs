/*
 * Plays one score book audio item by decrypting its stored file into a temporary copy and handing
 * that copy to the player. The constructor keeps the screen on and starts InitPage, which runs
 * DecryptToTempFile on a worker thread. DecryptToTempFile leaves TryDecrypt and MediaSource set,
 * and InitPage reads them after the await. On success the player starts; on failure an action
 * sheet offers RestoreFile. Leaving the page stops playback, calls Utils.DeleteUnwantedFiles and
 * lets the screen sleep.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using IxdeVex.Views;
using System.IO;
using Acr.UserDialogs;
using Plugin.XamarinFileEncryptorDecryptor;

namespace IxdeVex.Views.ScoreBook
{
    public partial class PlaySound : ContentPage
    {
        public ScoreBookItemModel SoundFile { get; set; }
        public string TempFileUrl { get; set; }
        public MediaSource MediaSource { get; set; }
        public bool TryDecrypt { get; set; }
        public PlaySound(ScoreBookItemModel file)
        {
            InitializeComponent();
            SoundFile = file;
            title.Text = file.Title;
            DeviceDisplay.KeepScreenOn = true;
            // InitPage is async void, so the constructor returns before decryption finishes.
            InitPage();
            Utils.DeleteUnwantedFiles();
        }

        

        private async void InitPage()
        {
            try
            {
                // Decryption runs off the UI thread; the fields it sets are read only after this
                // await.
                await Task.Run(() => { DecryptToTempFile(); });
                // On failure the player source is never set, and the loader is stopped before
                // returning.
                if (!TryDecrypt)
                {
                    ActionSheetConfig config = new ActionSheetConfig();
                    config.SetTitle("Sorry, there was a problem with this file download.");
                    config.Add("Download file now", () => RestoreFile(), "grp.png");
                    config.Add("Close", null, "close.png");

                    UserDialogs.Instance.ActionSheet(config);
                    loader.IsRunning = false;
                    return;
                }
                player.Source = MediaSource;
                player.Play();
                loader.IsRunning = false;
            }
            catch (Exception e)
            {
                await DisplayAlert("Error", "Audio player failed", "OK");
            }           
        }
        void DecryptToTempFile()
        {
            var tempFolder = Utils.GetAppLocalPath();
            var encryptedFile = Utils.GetBasePath() + "/ElnoVik/" + SoundFile.EncryptedFile;
            var fi = new FileInfo(encryptedFile);
            string ext = fi.Extension;
            // Ticks give each copy a fresh name and keep the original extension, so "a.mp3"
            // becomes "TEMP_<ticks>.mp3".
            var fname = DateTime.Now.Ticks.ToString() + ext;
            string tempFilePath = tempFolder + "/TEMP_" + fname;
            this.TempFileUrl = tempFilePath;
            this.TryDecrypt = EncryptorDemo.DecryptFile(encryptedFile, tempFilePath);
            // MediaSource is built even when decryption fails, but InitPage uses it only when
            // TryDecrypt is true.
            this.MediaSource = MediaSource.FromUri(new Uri(tempFilePath));
           
        }

        void RestoreFile()
        {
            // Without a connection, only an alert is shown and no restore page opens.
            if (!App.IsConnected())
            {
                DisplayAlert("No connection", "No connection to server. Please check your internet connection", "OK");
                return;
            }

            Navigation.PushModalAsync(new RestoreFile(SoundFile));
        }
        /// <summary>
        /// Sets the flag again on return, since OnDisappearing clears it.
        /// </summary>
        protected override void OnAppearing()
        {
            DeviceDisplay.KeepScreenOn = true;
        }
        protected override void OnDisappearing()
        {
            player.Stop();
            Utils.DeleteUnwantedFiles();
            DeviceDisplay.KeepScreenOn = false;
        }
    }
}
