/*
 * Drives a home page that shows a carousel of genres (styles) and a list of scores, lets the user
 * filter that list by typed text or by style, and opens a per-score action sheet for downloads,
 * sharing, favorites, wishlist, comments and related pages. The constructor binds the page and
 * starts a one-shot 3-second timer whose handler asks the server whether this device is still
 * mapped to the signed-in account, re-arming itself while it is. OnAppearing loads genres and
 * scores when online, fills the carousel once, starts a single auto-advance loop, and reads
 * one-shot flags left in static App properties (advanced search, a chosen style, loader, pending
 * purchases, expiry prompt). AllScores holds the last fetched list and Top5ScoresForWeek the list
 * currently offered for display; text search reads the first and style filtering reads the second.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxdeVex.Views.ScoreBook;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ActionSheetConfig = Acr.UserDialogs.ActionSheetConfig;
using System.Timers;
using Plugin.LocalNotifications;
using IxdeVex.interfaces;

namespace IxdeVex.Views.BottomNav
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotosPage : ContentPage
    {
        /// <summary>
        /// Genre list returned by Utils.GetGenreList; each entry becomes one carousel item, and the
        /// whole list is handed to the AllStyles page.
        /// </summary>
        public List<NameValuePair> Genres { get; set; }
        /// <summary>
        /// Holds the scores the list shows outside a text search: either the same list as AllScores
        /// or only the scores of one style; this code applies no limit on its count.
        /// </summary>
        public List<ScoreModel> Top5ScoresForWeek { get; set; }
        /// <summary>
        /// Last list fetched by Utils.GetTopScoresForWeek; text search filters against it, and
        /// style filtering falls back to it when Top5ScoresForWeek is empty.
        /// </summary>
        public List<ScoreModel> AllScores { get; set; }
        /// <summary>
        /// One item per genre, built only while the collection is empty so that repeated
        /// appearances or refreshes do not add duplicates.
        /// </summary>
        public List<CaroselItem> CaroselCollection { get; set; }
        public string DeviceId { get; set; }
        /// <summary>
        /// Set after the first appearance so that Device.StartTimer runs one carousel loop for the
        /// life of the page, not one more per appearance.
        /// </summary>
        bool slideTimerStarted;
        /// <summary>
        /// Fires 3000 ms after each Start; InitPage sets AutoReset to false, so each Start gives
        /// one tick and HasAccess decides whether to start it again.
        /// </summary>
        public System.Timers.Timer t = new System.Timers.Timer(TimeSpan.FromSeconds(3.0).TotalMilliseconds);
        /// <summary>
        /// InitializeComponent must run before InitPage, which reads the generated
        /// retryConnectionBtn field; an exception in either step leaves the page half set up and
        /// shows no message.
        /// </summary>
        public PhotosPage()
        {
            try
            {
                InitializeComponent();
                DeviceId = Utils.GetDeviceId();
                InitPage();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs when the timer elapses, on a System.Timers thread, so the modal push is sent
        /// through BeginInvokeOnMainThread. A true result restarts the timer, giving a check about
        /// every 3 s; false stops it and opens AccountInUse; null returns without restarting.
        /// </summary>
        private async void HasAccess(object sender, ElapsedEventArgs e)
        {
            try
            {
                bool? isFound = await Utils.IsDeviceMappedToAccount(App.CurrentUser.UserId, DeviceId);
                // Because AutoReset is false, returning here without Start ends the polling for
                // good.
                if (isFound == null)
                {
                    return;
                }
                if (isFound != null && !(bool)isFound)
                {
                    t.Stop();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PushModalAsync(new AccountInUse());
                    });
                }
                else
                {
                    t.Start();
                }
            }
            catch (Exception ex)
            {
                
            }
        }
        /// <summary>
        /// The only highlighted row; it is cleared on the next tap so at most one row is colored at
        /// a time.
        /// </summary>
        private ViewCell lastCell;
        /// <summary>
        /// Gives the tapped cell a light blue background and resets the previous one to
        /// transparent. A sender that is not a ViewCell makes the cast throw, and the catch ignores
        /// it.
        /// </summary>
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (lastCell != null)
                    lastCell.View.BackgroundColor = Color.Transparent;
                var viewCell = (ViewCell)sender;
                if (viewCell.View != null)
                {
                    viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                    lastCell = viewCell;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The Elapsed handler is attached before Start so the first tick reaches HasAccess.
        /// BindingContext points at the page so XAML bindings read its properties, and the four
        /// lists start empty so the Any() checks in OnAppearing and FilterScoresByStyle have
        /// something to test.
        /// </summary>
        public void InitPage()
        {
            try
            {
                t.Elapsed += HasAccess;
                t.AutoReset = false;
                t.Start();
                BindingContext = this;
                CaroselCollection = new List<CaroselItem>();
                Top5ScoresForWeek = new List<ScoreModel>();
                Genres = new List<NameValuePair>();
                AllScores = new List<ScoreModel>();
                // When offline at startup, the retry button is shown; retryConnectionBtn_Clicked
                // hides it again and reloads through RereshPage.
                if (!App.IsConnected())
                {
                    retryConnectionBtn.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        protected override void OnDisappearing()
        {
            
        }
        /// <summary>
        /// Asks for confirmation and acts only on "Yes, Delete All": it rejects the user's pending
        /// gifts on the server, then clears App.HasPendingPurchases so OnAppearing stops offering
        /// the pending list. A cancelled or dismissed sheet changes nothing.
        /// </summary>
        public async void DeletePendingGifts()
        {
            string action = await DisplayActionSheet("You have chosen to DELETE all your pending scores. Proceed?",
                    "Cancel", null, "Yes, Delete All");
            if (!string.IsNullOrEmpty(action) && action != "Cancel")
            {
                if (action == "Yes, Delete All")
                {
                  await Utils.RejectPendingGifts(App.CurrentUser.UserId);
                  App.HasPendingPurchases = false;
                }
            }
        }
        /// <summary>
        /// Main load each time the page shows. Order matters: genres and the carousel come first,
        /// then scores, then the list source, and only then, after a 5 s wait, the pending-purchase
        /// and expiry prompts. Any exception stops the remaining steps and shows its message.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                // A non-empty App.AdvancedSearchResults marks a return from the advanced search
                // page: it forces a refetch of the scores, sets the title to "Search Results",
                // turns off pull-to-refresh and skips the IsTopScore ordering below.
                var isAdvancedSearch = false;
                if (App.AdvancedSearchResults != null && App.AdvancedSearchResults.Any())
                {
                    isAdvancedSearch = true;
                }
                topScoreTxt.Text = (App.AdvancedSearchResults != null && App.AdvancedSearchResults.Any())
                    ? "Search Results"
                    : "Top Scores of the Week ";
                
                if (App.AdvancedSearchResults != null && App.AdvancedSearchResults.Any())
                {
                    topScoreListView.IsPullToRefreshEnabled = false;
                }

                // The loading overlay and the 2 s pause happen only while App.ShowHomePageLoader
                // is set; it is cleared further down, so this normally happens once.
                if (App.ShowHomePageLoader)
                {
                    UserDialogs.Instance.ShowLoading("Loading scores for you, please wait...",MaskType.Clear);
                    await Task.Delay(2000);
                }
                // Offline, Genres keeps its previous value, which is empty on first load, so the
                // carousel stays empty until a later appearance or refresh.
                if (App.IsConnected())
                {
                    Genres = await Utils.GetGenreList();
                    App.SubscriptionTypes = await Utils.GetSubscriberTypes();
                    
                }
                // Setting ItemsSource to null before the new list makes the carousel rebind; items
                // are shown in ascending GenreId order.
                if(!CaroselCollection.Any())
                {
                    foreach (var g in Genres)
                    {
                        CaroselCollection.Add(new CaroselItem
                        {
                            Image = g.Img, Text = g.Name,GenreId =g.Id
                        });
                    }
                    carousel.ItemsSource = null;
                    carousel.ItemsSource = CaroselCollection.OrderBy(x => x.GenreId).ToList();
                }
                // Binds the favorite tab to the carousel item whose GenreId matches the user's;
                // FirstOrDefault yields null when none matches or the carousel is empty.
                favoriteGenreTab.BindingContext = CaroselCollection.FirstOrDefault(x=>x.GenreId == App.CurrentUser.GenreId);
                // Local captured by the timer lambda; it is increased before use, so the first
                // tick moves to 2. With 4 items the positions run 2, 3, 0, 1, 2 and so on. With an
                // empty carousel every tick sets position 0.
                int SlidePosition = 1;
                // Returning true keeps the 5-second loop running; nothing in this code stops it.
                if (!slideTimerStarted)
                Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                {
                    SlidePosition = SlidePosition + 1;
                    if (SlidePosition >= CaroselCollection.Count)
                        SlidePosition = 0;
                    carousel.Position = SlidePosition;
                    return true; // True = Repeat again, False = Stop the timer
                });
                slideTimerStarted = true;
                if (App.IsConnected())
                {
                    // Scores are fetched only when none are cached or after an advanced search;
                    // otherwise the cached AllScores are reused and the server is not called.
                    if (!AllScores.Any() || isAdvancedSearch)
                    {
                       AllScores = await Utils.GetTopScoresForWeek();
                    }
                    Top5ScoresForWeek = AllScores;
                    // App.TempSelectedStyle is a one-shot filter set elsewhere: the list is cut
                    // down to that GenreId, the title shows the style name, and the value is
                    // cleared so the next appearance shows everything again.
                    if (App.TempSelectedStyle != null)
                    {
                        Top5ScoresForWeek = Top5ScoresForWeek.Where(x => x.GenreId == App.TempSelectedStyle.Id).ToList();
                        topScoreTxt.Text = $"Style: {App.TempSelectedStyle.Name}";
                        App.TempSelectedStyle = null;
                    }
                }
                // After an advanced search, the list is shown in fetch order and
                // App.AdvancedSearchResults is cleared so the next appearance loads normally.
                if (isAdvancedSearch)
                {
                    topScoreListView.ItemsSource = Top5ScoresForWeek;
                    App.AdvancedSearchResults = null;
                    isAdvancedSearch = false;
                }
                else
                {
                    // OrderByDescending on a bool puts scores with IsTopScore true first and keeps
                    // the fetch order within each group.
                    topScoreListView.ItemsSource = Top5ScoresForWeek.OrderByDescending(x => x.IsTopScore);
                }
                if (App.ShowHomePageLoader)
                {
                    UserDialogs.Instance.HideLoading();
                    App.ShowHomePageLoader = false;
                }
                await Task.Delay(5000);
                // Offered only while App.HasPendingPurchases is set. "Go to pending List" opens
                // PendingDownloads, and "Not interested, Delete All" calls DeletePendingGifts
                // without awaiting it, which asks for a second confirmation.
                if (App.HasPendingPurchases)
                {
                    string action = await DisplayActionSheet("There are pending score staff for you",
                        "Cancel", null, "Go to pending List", "Not interested, Delete All",
                        "Not now");
                    if (action != null)
                    {
                        switch (action)
                        {

                            case "Cancel":
                                break;
                            case "Not Now":
                                break;
                            case "Go to pending List":
                                await Navigation.PushModalAsync(new NavigationPage(new PendingDownloads()));
                                break;
                            case "Not interested, Delete All":DeletePendingGifts();
                                break;
                        }
                    }
                }
                // Asked until App.ExpiryPromptAnswered is set; each of the three named answers
                // sets it. Any other result, such as a dismissed sheet, leaves it unset, so the
                // prompt comes back on the next appearance while the account is still near expiry.
                if (!App.ExpiryPromptAnswered)
                {
                    var prompt = Utils.IsAccountAboutToExpire();
                    if (prompt != null && prompt.AboutHasExpired)
                    {
                        string action = await DisplayActionSheet("Your account expires in " + prompt.Days + " days time. Renew now?",
                            "Cancel", null, "Renew Now", "Not Now");
                        if (action == "Cancel")
                        {
                            App.ExpiryPromptAnswered = true;

                        }

                        else if (action == "Renew Now")
                        {
                            App.ExpiryPromptAnswered = true;
                            await Navigation.PushModalAsync(new NavigationPage(new Settings.RenewSubsciption()));
                        }
                        else if (action == "Not Now")
                        {
                            App.ExpiryPromptAnswered = true;
                        }
                    }
                }
                // Runs at the end of every appearance that got this far without an exception.
                Utils.DeleteUnwantedFiles();
            }
            catch (Exception ex)
            {
               await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Matches trimmed, lower-cased titles by substring against AllScores, not the
        /// style-filtered list. Empty text restores Top5ScoresForWeek. An empty result opens the
        /// sheet only for three or more characters: "ab" just empties the list, while "abc" with no
        /// match opens the sheet, again on every later keystroke that still matches nothing.
        /// </summary>
        private  void searchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(filterText.Text))
                {
                    // A score with a null Title throws here, and the catch shows the error.
                    var results = AllScores.Where(x => x.Title.Trim().ToLower().Contains(filterText.Text.Trim().ToLower())).ToList();
                    if (!results.Any() && filterText.Text.Length >= 3)
                    {
                        var config = new ActionSheetConfig();
                        config.SetTitle("Sorry, your search did not match any score.");
                        // The sheet's first option opens InformAdminAboutSearch with the current
                        // search text.
                        config.Add("Inform our team now.", () => { InformAdminAboutSearch(filterText.Text); }, "grp.png");
                        config.Add("Close", null, "close.png");
                        UserDialogs.Instance.ActionSheet(config);
                    }
                    topScoreListView.ItemsSource = null;
                    topScoreListView.ItemsSource = results;
                }
                else
                {
                    topScoreListView.ItemsSource = null;
                    topScoreListView.ItemsSource = Top5ScoresForWeek;
                }

                BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }
        

        /// <summary>
        /// Opens the page for reporting a search that matched nothing, passing the searched text to
        /// it.
        /// </summary>
        private async void InformAdminAboutSearch(string text)
        {
            await Navigation.PushModalAsync(new InformAdminAboutSearch(text));
        }

        /// <summary>
        /// Reads topScoreListView.SelectedItem, not the tapped item in the event args, shows a
        /// loading overlay, waits 1 s, then opens ScorePdf. Offline, it shows an alert and opens
        /// nothing.
        /// </summary>
        private async void TopScoreListView_OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!App.IsConnected())
                {
                   await DisplayAlert("No connection", "Connection failed", "OK");
                   return;
                }
                var score = topScoreListView.SelectedItem as ScoreModel;
                UserDialogs.Instance.ShowLoading("loading pdf, please wait...");
                await Task.Delay(1000);
                await Navigation.PushModalAsync(new ScorePdf(score));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Each carousel button's BindingContext is its CaroselItem, which carries the GenreId used
        /// for filtering.
        /// </summary>
        private void genreBtn_Clicked(object sender, EventArgs e)
        {
            var btn = sender as ImageButton;
            var selectedSyle = btn.BindingContext as CaroselItem;
            FilterScoresByStyle(selectedSyle);
        }
        /// <summary>
        /// The favorite tab's BindingContext is set in OnAppearing or RereshPage; it holds the
        /// user's favorite genre item.
        /// </summary>
        private void favGenreBtn_Clicked(object sender, EventArgs e)
        {
            var btn = sender as ImageButton;
            var selectedSyle = btn.BindingContext as CaroselItem;
            FilterScoresByStyle(selectedSyle);
        }

        /// <summary>
        /// Filters Top5ScoresForWeek by the item's GenreId without changing the list field, so
        /// choosing several styles one after another always filters the same base list. A null
        /// selectedSyle throws at the ShowLoading line, and the catch shows the error.
        /// </summary>
        public async void FilterScoresByStyle(CaroselItem selectedSyle)
        {
            try
            {
                if (!App.IsConnected())
                {
                    await DisplayAlert("No connection", "Connection to server failed.", "OK");
                    return;
                }
                UserDialogs.Instance.ShowLoading($"loading scores in {selectedSyle.Text}");
                await Task.Delay(2000);

                // An empty displayed list, for example after a style with no scores came through
                // TempSelectedStyle, falls back to all fetched scores.
                if (!Top5ScoresForWeek.Any())
                {
                    Top5ScoresForWeek = AllScores;
                }
                var result = Top5ScoresForWeek.Where(x => x.GenreId == selectedSyle.GenreId); 
                topScoreListView.ItemsSource = null;    
                topScoreListView.ItemsSource = result;
                topScoreTxt.Text = $"Style: {selectedSyle.Text}"; 
                UserDialogs.Instance.HideLoading();    
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Always refetches scores and points both lists at the same result, shown newest first by
        /// UploadDate. Genres and the favorite tab are loaded only when the carousel is still
        /// empty.
        /// </summary>
        public async void RereshPage()
        {
            try
            {
                topScoreTxt.Text = (App.AdvancedSearchResults != null && App.AdvancedSearchResults.Any())
                    ? "Search Results"
                    : "Top Scores of the Week";

                Top5ScoresForWeek = await Utils.GetTopScoresForWeek();
                AllScores = Top5ScoresForWeek;
                topScoreListView.ItemsSource = Top5ScoresForWeek.OrderByDescending(x => x.UploadDate);
                if (!CaroselCollection.Any())
                {
                    Genres = await Utils.GetGenreList();
                    foreach (var g in Genres)
                    {
                        CaroselCollection.Add(new CaroselItem
                        {
                            Image = g.Img, Text = g.Name, GenreId = g.Id
                        });
                    }
                    carousel.ItemsSource = CaroselCollection.OrderBy(x => x.GenreId).ToList();
                    favoriteGenreTab.BindingContext = CaroselCollection.FirstOrDefault(x => x.GenreId == App.CurrentUser.GenreId);

                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        

        /// <summary>
        /// Checks the connection again; only when it is up does it hide the button and reload the
        /// page.
        /// </summary>
        private void retryConnectionBtn_Clicked(object sender, EventArgs e)
        {
            if (!App.IsConnected())
            {
                DisplayAlert("No connection", "Connection to server failed.", "OK");
                return;
            }
            retryConnectionBtn.IsVisible = false;
            RereshPage();
            
        }

        /// <summary>
        /// Shows the score's About text and upload date. The alert is not awaited, and the method
        /// always returns null.
        /// </summary>
        public Action ShowAbout(ScoreModel score)
        {
            var about = $"{score.About}\nDate uploaded: {score.UploadDate.ToString()}";
            DisplayAlert("About Score", about, "OK");
            return null;
        }
        public  async void AboutComposer(ScoreModel score)
        {
            await Navigation.PushModalAsync(new NavigationPage(new BottomNav.Dashboard01.AboutComposer(score)));
        }
        /// <summary>
        /// Stops early when the score is already a favorite or the device is offline. On success it
        /// sets score.IsFav, so the ellipsis menu leaves out "Add to favorites" for this score next
        /// time. Every path returns null; the Task is there to be awaited.
        /// </summary>
        public async Task<Action> AddToFavourite(ScoreModel score)
        {
            try
            {
                if (score.IsFav)
                {
                    await DisplayAlert("Info", "This score is already in your favorites", "OK");
                    return null;
                }

                if (!App.IsConnected())
                {
                    await DisplayAlert("No connection", "Connection failed, please check your internet connectivity and try later", "OK");
                    return null;
                }

                UserDialogs.Instance.ShowLoading("please wait...", MaskType.Clear);
                await Task.Delay(1000);
                
                var response = await Utils.AddToFavorites(App.CurrentUser.UserId, score.ScoreId);

                if (response.Error)
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Info", response.Message, "OK");
                    return null;
                }
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Success", response.Message, "OK");
                score.IsFav = true;
                return null;
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", "Error occurred, please try again later", "OK");
                return null;
            }
        }
        /// <summary>
        /// Fetches the app share link and opens the system share sheet with it. An empty link shows
        /// an info alert, and exceptions show their message.
        /// </summary>
        public async Task<Action> ShareScore(ScoreModel score)
        {
            try
            {
                var text = await Utils.GetAppShareLink();

                if (!string.IsNullOrEmpty(text))
                {
                    await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest
                    {
                        Uri = text,
                        Title = "Share App"
                    });
                    return null;
                }

                await DisplayAlert("Info", "App sharing link is not ready at the moment. Please chack later", "OK");
                return null;
            }
            catch (Exception ex)
            {
                
                await DisplayAlert("Info", ex.Message, "OK");
                return null;
            }
       
          
        }
        /// <summary>
        /// A cancelled prompt returns null, and an empty entry also sends nothing. The -1 max
        /// length sets no limit on the text. On success or error the user sees an alert; the loader
        /// is hidden in both cases and in the catch.
        /// </summary>
        public async Task<Action> Comment(ScoreModel score)
        {
            try
            {
                var comment = await DisplayPromptAsync("Comment on score", score.Title, "Send comment",
                    "Cancel", null, -1, null,"");
                if (!string.IsNullOrEmpty(comment))
                {
                    UserDialogs.Instance.ShowLoading("please wait...", MaskType.Clear);
                    await Task.Delay(1000);
                    var response = await Utils.AddComment(score.ScoreId, App.CurrentUser.UserId, comment);
                    UserDialogs.Instance.HideLoading();
                    if (response.Error)
                    {
                        await DisplayAlert("Error", "error encountered, please try later", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Success!", "Thank you very much for your comment. It will be reviewed by our administrators", "OK");
                    }

                }
                

                return null;
            }
            catch (Exception ex)
            {
               UserDialogs.Instance.HideLoading();
               await DisplayAlert("Error", ex.Message, "OK");
               return null;
            }
        }
        /// <summary>
        /// PriceId 1 is the free branch: users with SubscriberTypeId 1 are refused; others get a
        /// zero-amount purchase flagged IsFree posted to the backend before DownloadFiles opens
        /// with the single Staff file. Any other PriceId opens the GetStaffForSelf page.
        /// </summary>
        public async Task<Action> GetStaffForSelf(ScoreModel score)
        {
            try
            {
                if (score.PriceId == 1)
                {
                    if (App.CurrentUser.SubscriberTypeId == 1)
                    {
                        await DisplayAlert("Not allowed", "Free scores are for subscribed users only. Please subscribe and get other benefits", "OK");
                        return null;
                    }
                    var path = $"{App.ApiUrl}/Images/{score.Staff}";
                    var files = new List<string>
                        {
                            score.Staff
                        };
                    var purchase = new PurchaseModel
                    {
                        Price = 0,
                        Discount = 0,
                        TotalAmtDue = 0,
                        ScoreId = score.ScoreId,
                        IsFree = true
                    };
                    await Utils.PostPurchaseToBackEnd(purchase, score, true, false, false, false, false, null);
                    await Navigation.PushModalAsync(new DownloadFiles(files, score, purchase));
                }
                else
                {
                    await Navigation.PushModalAsync(new GetStaffForSelf(score));
                }

                return null;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
                return null;
            }
        }
        /// <summary>
        /// Shows a local notification when the file was saved; when offline it shows an alert
        /// without notifying.
        /// </summary>
        private void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            try
            {
                if (!App.IsConnected())
                {
                    DisplayAlert("No connection", "Connection to server failed", "OK");
                    return;
                }
                if (e.FileSaved)
                {
                    CrossLocalNotifications.Current.Show("Download", "File download successful.");
                }

            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Two checks run in order: a score without other formats is refused first, then the same
        /// free-score rule as GetStaffForSelf; only then does BuyOtherFormats open.
        /// </summary>
        private async Task<Action> GetOtherFormats(ScoreModel score)
        {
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

            await Navigation.PushModalAsync(new BuyOtherFormats(score));
            return null;
        }
        /// <summary>
        /// Pushes the page without awaiting it, and always returns null.
        /// </summary>
        public Action GetScoreForOtherUsers(ScoreModel score)
        {
            Navigation.PushModalAsync(new NavigationPage(new GetScoreForOtherUsers(score)));
            return null;
        }
        /// <summary>
        /// For a free score (PriceId 1) PriceWithoutCcy is set to 0 on the same model the list
        /// shows, before the target is even chosen. "Groups" also needs App.HasGroups, and
        /// "Individual Users" needs nothing more.
        /// </summary>
        private async Task<Action> GetScoreForOtherUsersOrGroups(ScoreModel score)
        {
            if (score.PriceId == 1) score.PriceWithoutCcy = 0;

            string action = await DisplayActionSheet("Select target", "Cancel", null, "Individual Users", "Groups");
            if (action != null)
            {
                switch (action)
                {
                    case "Cancel":
                        break;
                    case "Individual Users":
                        await Navigation.PushModalAsync(new NavigationPage(new GetScoreForOtherUsers(score)));
                        break;
                    case "Groups":
                        if (!App.HasGroups)
                        {
                            await DisplayAlert("No group", "No group found for your account", "OK");
                            return null;
                        }
                        await Navigation.PushModalAsync(new NavigationPage(new GetScoreForGroup(score)));
                        break;
                }
            }


            return null;
        }
        /// <summary>
        /// Builds the per-score menu from the tapped image's ScoreModel. "Add to favorites" appears
        /// only for scores not yet favorite and for users with SubscriberTypeId above 1; the other
        /// entries always appear, and each entry calls the matching method of this page.
        /// </summary>
        private void ScoreEllipseTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                var ellipsis = sender as Image;
                var item = ellipsis.BindingContext as ScoreModel;
                if (item == null) return;
                var config = new ActionSheetConfig();
                config.SetTitle(item.Title + " - select action ");
                config.Add("Get staff PDF for myself", async () => { await GetStaffForSelf(item);}, "download.png");
                config.Add("Get staff PDF for other users or groups",async () => {await GetScoreForOtherUsersOrGroups(item); }, "grp.png");
                config.Add("Get other formats(mp3,xml,solfa,lyrics,etc)", async () => {await GetOtherFormats(item);}, "cobes.png");
                config.Add("Add to wishlist(purchase later)",async () => { await AddToWishList(item); }, "wishlist.png");
                if (!item.IsFav && App.CurrentUser.SubscriberTypeId > 1)
                {
                    config.Add("Add to favorites",async () => { await AddToFavourite(item); }, "fav.png");
                }
                config.Add("About the song", () => { ShowAbout(item); }, "about_song.png");
                config.Add("About the composer/author", () => { AboutComposer(item); }, "composer.png");
                config.Add("Share", async () => { await ShareScore(item); }, "share.png");
                config.Add("Get hard copy of score", () => { GetHardCopiesOfScore(item); }, "print.png");
                config.Add("Comments", () => { ScoreComments(item); }, "comments.png");
                config.Add("Close", null, "close.png");
                UserDialogs.Instance.ActionSheet(config);
                
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Opens the comments page for the score inside its own NavigationPage.
        /// </summary>
        private async void ScoreComments(ScoreModel item)
        {
            await Navigation.PushModalAsync(new NavigationPage(new ScoreComments(item)));
        }

        /// <summary>
        /// Works like AddToFavourite using IsWish: it refuses a score already on the wishlist,
        /// needs a connection, and sets IsWish only after the server reports no error.
        /// </summary>
        private async Task<Action> AddToWishList(ScoreModel score)
        {
            try
            {
                if (score.IsWish)
                {
                    await DisplayAlert("Info", "This score is already in your wishlist", "OK");
                    return null;
                }

                if (!App.IsConnected())
                {
                    await DisplayAlert("No connection", "Connection failed, please check your internet connectivity and try later", "OK");
                    return null;
                }

                UserDialogs.Instance.ShowLoading("please wait...", MaskType.Clear);
                await Task.Delay(1000);

                var response = await Utils.AddToWishList(App.CurrentUser.UserId, score.ScoreId);

                if (response.Error)
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Info", response.Message, "OK");
                    return null;
                }
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Success", response.Message, "OK");
                score.IsWish = true;
                return null;
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", "Error occurred, please try again later", "OK");
                return null;
            }
        }

        /// <summary>
        /// Passes the current Genres list, which is empty if genres were never loaded.
        /// </summary>
        private void ViewAllStyles_Tapped(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new AllStyles(Genres));
        }

        /// <summary>
        /// Only the score's title is passed to the hard-copy page.
        /// </summary>
        private async void GetHardCopiesOfScore(ScoreModel item)
        {
            await Navigation.PushModalAsync(new GetHardCopies(item.Title));             
        }

        /// <summary>
        /// Pull-to-refresh refetches, points both lists at the result in fetch order, and calls
        /// EndRefresh to stop the spinner.
        /// </summary>
        private async void topScoreListView_Refreshing(object sender, EventArgs e)
        {
            try
            {
                topScoreListView.ItemsSource = null;
                Top5ScoresForWeek = await Utils.GetTopScoresForWeek();
                AllScores = Top5ScoresForWeek;
                topScoreListView.ItemsSource = Top5ScoresForWeek;
                topScoreListView.EndRefresh();
                
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }

        }

        /// <summary>
        /// Opens the advanced search page; results come back through App.AdvancedSearchResults,
        /// which OnAppearing reads.
        /// </summary>
        private void AdvancedSearchTabbed(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new AdvancedScoreSearch());
        }

        /// <summary>
        /// The comment icon's BindingContext is its row's ScoreModel; the comments page opens for
        /// that score.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var commentIcon = sender as Image;
            var score = commentIcon.BindingContext as  ScoreModel;
            await Navigation.PushModalAsync(new NavigationPage(new ScoreComments(score)));
        }
    }
}
