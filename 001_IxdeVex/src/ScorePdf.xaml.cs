/*
 * Shows one score's PDF, plays its human or MIDI recording, and sends the user on to favorites,
 * wishlist, comments, sharing, downloads and purchase pages. The constructor picks the PDF file by
 * the user's subscriber type and hands the URL to the viewer through the property each platform
 * uses, and the reload handler repeats that same choice. OnAppearing hooks the downloader event
 * and records a view, while OnDisappearing unhooks it and stops playback, so the handler is
 * attached only while the page is shown. Audio sources are cached in fields after first use, and
 * two flags track which track is loaded so the switch handler can flip between them.
 */
using IxdeVex.Views.Partials;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using IxdeVex.interfaces;
using IxdeVex.Views.BottomNav.Dashboard01;
using PCLStorage;
using System.Net.Http;
using Plugin.LocalNotifications;

namespace IxdeVex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ScorePdf : ContentPage
	{
		/// <summary>
		/// Set by the constructor and read by every handler; the favorite and wishlist handlers set
		/// its IsFav and IsWish after a successful call, so later taps get the "already" message.
		/// </summary>
		public ScoreModel score { get; set; }

		/// <summary>
		/// Each is built on its first tap from ApiUrl + "Images/" + the file name and kept for the
		/// life of the page, so later taps skip the loading delay.
		/// </summary>
		public MediaSource humanSource;
		public MediaSource midiSource;

		/// <summary>
		/// Each play handler sets its own flag and clears the other; Switch_Tapped reads them.
		/// Stop_Tapped leaves them as they are, so after a stop Switch still plays the other track.
		/// </summary>
		public bool IsHumanVoicePlaying { get; set; }
		public bool IsMidiPlaying { get; set; }


		/// <summary>
		/// Its OnFileDownloaded event is hooked in OnAppearing and unhooked in OnDisappearing.
		/// </summary>
		IDownloader downloader = DependencyService.Get<IDownloader>();

		public ScorePdf(ScoreModel model)
		{
			// A constructor cannot await, so any setup exception is shown in an alert that is not
			// awaited, and the page is still returned.
			try
			{
				InitializeComponent();
				score = model;
				BindingContext = this;

				scoreTitle.Text = score != null ? score.Title : "";

				string pdfUrl = string.Empty;

				DeviceDisplay.KeepScreenOn = true;

				// Subscriber type 1 gets only the FirstPage file and a prompt to subscribe; any
				// other type gets the full Staff file. Both build ApiUrl + "Images/" + file name,
				// e.g. a file "a.pdf" gives ApiUrl + "Images/a.pdf".
				if (App.CurrentUser.SubscriberTypeId == 1)
				{
					pdfUrl = App.ApiUrl + "Images/" + score.FirstPage;
					msg.Text = "Subscribe to view all pages of score";
				}
				else
				{
					pdfUrl = App.ApiUrl + "Images/" + score.Staff;
				}

				// The viewer takes the URL through Source on iOS and Uri on Android, and other
				// platforms get no URL. On Android, zooming is enabled while the on-screen zoom
				// buttons stay hidden.
				if (Device.RuntimePlatform == Device.iOS)
				{
					pdfView.Source = pdfUrl;
				}
				else if (Device.RuntimePlatform == Device.Android)
				{
					pdfView.Uri = pdfUrl;
					pdfView.On<Android>().EnableZoomControls(true);
					pdfView.On<Android>().DisplayZoomControls(false);
				}

				Utils.DeleteUnwantedFiles();
			}
			catch (Exception ex)
			{
				DisplayAlert("Error", ex.Message, "OK");
			}


		}

		protected override void OnAppearing()
		{
			// Hooked here rather than in the constructor so it pairs with the unhook in
			// OnDisappearing: each appearance adds one handler and each disappearance removes one.
			downloader.OnFileDownloaded += OnFileDownloaded;
			// Not awaited, so OnAppearing returns as soon as InitPage reaches its first await.
			InitPage();
			Utils.DeleteUnwantedFiles();

		}

		// each time any file is downloaded.
		void OnFileDownloaded(object sender, DownloadEventArgs e)
		{
			try
			{
				// With no connection when the event fires, only the connection alert is shown and
				// the saved or failed result is not reported.
				if (!App.IsConnected())
				{
					DisplayAlert("No connection", "Connection to server failed", "OK");
					return;
				}


				// A saved file raises a local notification with id 0, while a failed one shows an
				// alert instead.
				if (e.FileSaved)
				{
					CrossLocalNotifications.Current.Show("Download", "File download successful.", 0);
				}
				else
				{
					DisplayAlert("File Downloader", "File download error", "Close");
				}


			}
			catch (Exception ex)
			{
				DisplayAlert("Error", ex.Message, "OK");
			}
		}

		protected override void OnDisappearing()
		{
			// Unhooking stops the downloader from calling into a page that is no longer shown, and
			// stopping the player ends audio when leaving.
			downloader.OnFileDownloaded -= OnFileDownloaded;
			player.Stop();
		}

		async void InitPage()
		{
			try
			{
				// The view is recorded before the favorite tab is revealed; if this throws, the
				// tab is left as it was and the error is shown.
				await Utils.UpdateScoreView(score.ScoreId);
				if (!score.IsFav)
				{
					favTab.IsVisible = true;
				}

				// Any open loading dialog is hidden once the view is recorded, on both the success
				// and the error path.
				UserDialogs.Instance.HideLoading();
			}
			catch (Exception ex)
			{
				UserDialogs.Instance.HideLoading();
				await DisplayAlert("Error", ex.Message, "OK");
			}
		}

		private async void ReloadPdf_Tapped(object sender, EventArgs e)
		{
			if (!App.IsConnected())
			{
				DisplayAlert("No connection", "Connection failed", "OK");
				return;
			}

			UserDialogs.Instance.ShowLoading("loading pdf, please wait...", MaskType.Black);
			// The one-second wait keeps the loading dialog up; it is hidden as soon as the URL is
			// assigned, not when the PDF finishes loading.
			await Task.Delay(1000);
			string pdfUrl = string.Empty;

			if (App.CurrentUser.SubscriberTypeId == 1)
			{
				pdfUrl = App.ApiUrl + "Images/" + score.FirstPage;

			}
			else
			{
				pdfUrl = App.ApiUrl + "Images/" + score.Staff;

			}
			if (Device.RuntimePlatform == Device.Android)
			{
				// Clearing Uri first makes the next assignment a real change even when the URL is
				// the same, so the Android viewer loads it again.
				pdfView.Uri = string.Empty;
				pdfView.Uri = pdfUrl;
				pdfView.On<Android>().EnableZoomControls(true);
				pdfView.On<Android>().DisplayZoomControls(false);
			}
			else
			{
				pdfView.Source = pdfUrl;
			}
			UserDialogs.Instance.HideLoading();
		}

		void Back_Tapped(object sender, EventArgs e)
		{
			Navigation.PopModalAsync();
		}

		void Black_Tapped(object sender, EventArgs e)
		{
		}

		async void Comment_Tapped(object sender, EventArgs e)
		{
			await Navigation.PushModalAsync(new NavigationPage(new ScoreComments(score)));

		}

		async void Fav_Tapped(object sender, EventArgs e)
		{
			if (score.IsFav)
			{
				await DisplayAlert("Info", "This score is already in your favorites", "OK");
				return;
			}
			// The same check runs again inside AddToFavourite; that call is not awaited, so this
			// handler returns before the request ends.
			AddToFavourite(score);
		}

		async void Cart_Tapped(object sender, EventArgs e)
		{
			try
			{
				if (score.IsWish)
				{
					await DisplayAlert("Info", "This score is already in your wishlist", "OK");
					return;
				}

				if (!App.IsConnected())
				{
					await DisplayAlert("No connection", "Connection failed, please check your internet connectivity and try later", "OK");
					return;
				}

				// The loading dialog is hidden before either result alert, and IsWish is set only
				// on success, after that alert is closed.
				UserDialogs.Instance.ShowLoading("please wait...", MaskType.Black);
				await Task.Delay(1000);

				var response = await Utils.AddToWishList(App.CurrentUser.UserId, score.ScoreId);

				if (response.Error)
				{
					UserDialogs.Instance.HideLoading();
					await DisplayAlert("Info", response.Message, "OK");
					return;
				}

				UserDialogs.Instance.HideLoading();
				await DisplayAlert("Success", response.Message, "OK");

				//Set wishlist variable to true
				score.IsWish = true;
			}
			catch (Exception ex)
			{
				await DisplayAlert("Error", "Error occurred, please try again later", "OK");
			}
		}

		void Share_Tapped(object sender, EventArgs e)
		{
			ShareScore(score);
		}

		public async Task<Action> GetStaffForSelf(ScoreModel score)
		{

			// PriceId 1 is handled as free. Subscriber type 1 is refused, while other users get a
			// zero-price purchase posted to the backend and go straight to downloading the Staff
			// file. Any other price opens the GetStaffForSelf purchase page, and every path
			// returns null.
			if (score.PriceId == 1)
			{
				if (App.CurrentUser.SubscriberTypeId == 1)
				{
					await DisplayAlert("Not allowed", "Free scores are for subscribed users only. Please subscribe and get other benefits", "OK");
					return null;
				}

				var purch = new PurchaseModel
				{
					Price = 0,
					Discount = 0,
					TotalAmtDue = 0,
					ScoreId = score.ScoreId,
					IsFree = true
				};

				//Post to backend
				await Utils.PostPurchaseToBackEnd(purch, score, true, false, false, false, false);
				// Only the Staff file is listed, so DownloadFiles fetches that one file along with
				// the score and the purchase record.
				var downloadList = new List<string> { score.Staff };
				await Navigation.PushModalAsync(new DownloadFiles(downloadList, score, purch));
				return null;
			}

			await Navigation.PushModalAsync(new GetStaffForSelf(score));
			return null;
		}

		async void Download_Tapped(object sender, EventArgs e)
		{
			await GetStaffForSelf(score);


		}

		public Action ShowAbout(ScoreModel score)
		{
			// The upload date goes on its own line under the About text; the alert is not awaited
			// and null is returned at once.
			string message = score.About + "\nDate uploaded: " + score.UploadDate.ToString();
			DisplayAlert("About Score", message, "OK");
			return null;
		}

		public async void AboutComposer(ScoreModel score)
		{
			await Navigation.PushModalAsync(new NavigationPage(new IxdeVex.Views.BottomNav.Dashboard01.AboutComposer(score)));
		}

		/// <summary>
		/// Every path returns null, so callers use it only for its side effects. On a backend error
		/// the favorite tab is hidden just as on success, but IsFav stays false.
		/// </summary>
		public async Task<Action> AddToFavourite(ScoreModel score)
		{
			if (score.IsFav)
			{
				await DisplayAlert("Info", "This score is already in your favorites", "OK");
				return null;
			}
			if (score.IsFav)
			{
				await DisplayAlert("Info", "score already in favorites", "OK");
				UserDialogs.Instance.HideLoading();
				return null;
			}

			UserDialogs.Instance.ShowLoading("please wait...", MaskType.Black);
			await Task.Delay(1000);

			var response = await Utils.AddToFavorites(App.CurrentUser.UserId, score.ScoreId);

			if (response.Error)
			{
				UserDialogs.Instance.HideLoading();
				await DisplayAlert("Info", response.Message, "OK");
				favTab.IsVisible = false;
				return null;
			}

			UserDialogs.Instance.HideLoading();
			await DisplayAlert("Success", response.Message, "OK");
			score.IsFav = true;
			favTab.IsVisible = false;

			return null;
		}

		public async Task<Action> ShareScore(ScoreModel score)
		{
			try
			{
				// Only the app share link is sent; an empty or null link gives an info alert
				// instead.
				string message = await Utils.GetAppShareLink();


				if (!string.IsNullOrEmpty(message))
				{
					await Share.RequestAsync(new ShareTextRequest
					{
						Uri = message,
						Title = "Share App"
					});

				}
				else
				{
					await DisplayAlert("Info", "App sharing link is not ready at the moment. Please chack later" , "OK");
				}

				return null;
			}
			catch (Exception ex)
			{
				await DisplayAlert("Info", ex.Message, "OK");
				return null;
			}
		}

		private async void HumanAudio_Tapped(object sender, EventArgs e)
		{
			// The catch only sets step to 1, and the loading dialog is hidden and the error alert
			// awaited after the try block has exited.
			int step = 0;
			try
			{
				if (!string.IsNullOrEmpty(score.HumanAudio))
				{

					// The first tap waits two seconds under a loading dialog and then builds the
					// source, and later taps reuse the cached one.
					if (humanSource == null)
					{
						UserDialogs.Instance.ShowLoading("media loading, please wait");
						await Task.Delay(2000);

						humanSource = MediaSource.FromUri(new Uri(App.ApiUrl + "Images/" + score.HumanAudio));
						UserDialogs.Instance.HideLoading();
					}

					// One player serves both tracks, so setting Source replaces whatever was
					// loaded and the flags then record which track it is.
					player.Source = humanSource;
					player.Play();
					IsHumanVoicePlaying = true;
					IsMidiPlaying = false;
					UserDialogs.Instance.HideLoading();
				}
				else
				{
					await DisplayAlert("Info", "Score does not have any human recording sound file", "OK");
				}
			}
			catch (Exception)
			{
				step = 1;
			}

			if (step == 1)
			{
				UserDialogs.Instance.HideLoading();
				await DisplayAlert("Error", "File playing error. Please try later", "OK");
			}
		}

		private async void Midi_Tapped(object sender, EventArgs e)
		{
			try
			{
				if (!string.IsNullOrEmpty(score.MidiAudio))
				{
					if (midiSource == null)
					{
						UserDialogs.Instance.ShowLoading("media loading, please wait");
						await Task.Delay(2000);
						midiSource = MediaSource.FromUri(new Uri(App.ApiUrl + "Images/" + score.MidiAudio));
						UserDialogs.Instance.HideLoading();
					}

					player.Source = midiSource;
					player.Play();
					IsMidiPlaying = true;
					IsHumanVoicePlaying = false;
					UserDialogs.Instance.HideLoading();
				}
				else
				{
					await DisplayAlert("Info", "No midi sound file found for this score", "OK");
				}
			}
			catch (Exception)
			{
				UserDialogs.Instance.HideLoading();
				await DisplayAlert("Error", "File playing error. Please try later", "OK");


			}
		}

		/// <summary>
		/// Plays the other track, human to MIDI or MIDI to human; with neither flag set, nothing
		/// happens. The handlers are async void and are not awaited, so their own catches handle
		/// playback errors, not this one.
		/// </summary>
		private async void Switch_Tapped(object sender, EventArgs e)
		{
			try
			{
				if (IsHumanVoicePlaying)
				{
					Midi_Tapped(null, new EventArgs());
				}
				else if (IsMidiPlaying)
				{
					HumanAudio_Tapped(null, new EventArgs());
				}
			}
			catch (Exception ex)
			{
				await DisplayAlert("Error", "File playing error. Please try later", "OK");
			}


		}
		private void Stop_Tapped(object sender, EventArgs e)
		{
			player.Stop();
		}

		private async Task<Action> GetOtherFormats(ScoreModel score)
		{
			// Utils.ScoreHasOtherFormats decides whether more than the Staff PDF exists; free
			// scores are then refused for subscriber type 1, the same rule as GetStaffForSelf.
			if (!Utils.ScoreHasOtherFormats(score))
			{
				await DisplayAlert("No other format exist", "This score has only STAFF pdf. Other formats do not exist", "OK");
				return null;

			}

			if (score.PriceId == 1 && App.CurrentUser.SubscriberTypeId == 1)
			{
				await DisplayAlert("Not allowed", "Free scores are for subscribed users only. Please subscribe and get other benefits", "OK");
				return null;
			}

			//Navigate to buy scores for self
			await Navigation.PushModalAsync(new BuyOtherFormats(score));
			return null;
		}


		private async Task<Action> GetScoreForOtherUsersOrGroups(ScoreModel score)
		{
			//Navigate to buy scores for other users and groups
			var action = await DisplayActionSheet("Select target", "Cancel", null, "Individual Users", "Groups");

			switch (action)
			{
				case "Cancel":
					break;
				case "Individual Users":
					//Navigate to buy for other users
					await Navigation.PushModalAsync(new NavigationPage(new GetScoreForOtherUsers(score)));
					break;
				case "Groups":
					// Users without groups get an alert and no page is opened.
					if (!App.HasGroups)
					{
						await DisplayAlert("No group", "No group found for your account", "OK");
						return null;
					}
					//Navigate to buy for groups
					await Navigation.PushModalAsync(new NavigationPage(new GetScoreForGroup(score)));
					break;
			}

			return null;
		}

		/// <summary>
		/// Builds the action sheet for this score. Each entry captures item and runs its handler
		/// when chosen, with the last argument naming the entry's icon. Close has no action and
		/// only dismisses the sheet.
		/// </summary>
		private void Ellipse_Tapped(object sender, EventArgs e)
		{
			var item = score;
			var config = new ActionSheetConfig();
			config.SetTitle(item.Title + " - select action ");
			config.Add("Get staff PDF for other user(s) or group(s)", action: async () =>
			{
				//Navigate to buy for others
				await GetScoreForOtherUsersOrGroups(item);
			}, "grp.png");
			config.Add("Get other formats(mp3,xml,solfa,lyrics,etc)", action: async () =>
			{
				await GetOtherFormats(item);
			}, "cobes.png");
			config.Add("About the song", action: () =>
			{
				ShowAbout(item);
			}, "about_song.png");

			config.Add("About the composer/author", action: () =>
			{
				AboutComposer(item);
			}, "composer.png");

			config.Add("Get hard copy of score", action: () =>
			{
				GetHardCopiesOfScore(item);

			}, "print.png");

			config.Add("Comments", action: () =>
			{
				ScoreComments(item);

			}, "comments.png");

			config.Add("Close", null, "close.png");
			UserDialogs.Instance.ActionSheet(config);
		}

		private async void ScoreComments(ScoreModel item)
		{
			await Navigation.PushModalAsync(new NavigationPage(new ScoreComments(item)));
		}

		private async void GetHardCopiesOfScore(ScoreModel item)
		{
			await Navigation.PushModalAsync(new GetHardCopies(item.Title));
		}

		/// <summary>
		/// Raised by the player when media fails; the alert points the user to connectivity.
		/// </summary>
		private async void Player_OnMediaFailed(object sender, EventArgs e)
		{
			await DisplayAlert("Error", "Media failed, please check your internet connection and try again", "OK");
		}

		private async void SubscibeLink_Tapped(object sender, EventArgs e)
		{
			await Navigation.PushModalAsync(new Subscibe());

		}
	}
}
