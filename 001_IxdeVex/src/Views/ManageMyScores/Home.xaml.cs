/*
 * Shows the signed-in user's scores grouped into one folder row per genre, and opens a genre's
 * scores in a modal page when its row is tapped. The constructor gets a database connection and
 * starts InitPage, which loads the scores and genres, builds Tabs with a count label for each
 * genre, and binds them sorted by title. The tap handler filters AllScores by the genre id held in
 * each row's Order field, so it relies on InitPage having filled AllScores.
 */
using Acr.UserDialogs;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.ManageMyScores
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Home : ContentPage
    {
        public List<TabListItem> Tabs { get; set; }
        public List<NameValuePair> GenreList { get; set; }
        public List<ScoreModel> AllScores { get; set; }
        ViewCell lastCell;
        private static SQLiteAsyncConnection _connection;

        public Home()
        {
            InitializeComponent();
            _connection = DependencyService.Get<ISQLiteDb> ().GetConnection ();
            Tabs = new List<TabListItem>();
            // InitPage is async void, so the constructor returns before the scores and genres have
            // loaded.
            InitPage();
        }

        public async void InitPage()
        {
            UserDialogs.Instance.ShowLoading("Loading...",MaskType.Black);

            AllScores = await Utils.GetMyScores(App.CurrentUser.UserId);

            GenreList = await Utils.GetGenreList();

            foreach (var item in GenreList)
            {
                var scores = from a in AllScores where a.GenreId == item.Id select a;

                item.Img = "folder.png";

                // The label depends on the match count: 3 matches give "3 scores", 1 gives "1
                // score", and 0 leaves the word empty so Details becomes "no score found".
                var scoreWord = "";
                if (scores.Count() > 1)
                {
                    scoreWord = " scores";
                }
                else if (scores.Count() == 1)
                {
                    scoreWord = " score";
                }
                                                                                                                                        
                Tabs.Add(new TabListItem()
                {
                    Details = scores.Any() ? scores.Count().ToString () + scoreWord: "no score found",
                    Img = "folder.png",
                    Order = item.Id,
                    Title = item.Name,
                    FileCount = scores.Count()
                });
            }

            // Rows are shown by genre name, not by genre id.
            list.ItemsSource = Tabs.OrderBy(x => x.Title);

            UserDialogs.Instance.HideLoading();

        }
        private void list_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            TabListItem selectedStyle = list.SelectedItem as TabListItem;

            var scores = (from x in AllScores where x.GenreId == selectedStyle.Order select x).ToList();

            // FileCount was fixed when the rows were built; a genre with no scores shows an alert
            // and opens no page.
            if (selectedStyle.FileCount == 0)
            {
                DisplayAlert("No scores", "No scores found in selected directory", "OK");

                return;
            }

            Navigation.PushModalAsync(new NavigationPage(new DirectoryScores(scores, selectedStyle)));
        }

       
        /// <summary>
        /// Tints the tapped cell and clears the cell tapped before it, so only the last tapped row
        /// stays highlighted; lastCell remembers that row.
        /// </summary>
        void ViewCell_Tapped(object sender, EventArgs e)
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
    }
}
