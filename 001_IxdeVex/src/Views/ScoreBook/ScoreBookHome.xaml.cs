/*
 * Shows genres as folders, each with a count of stored score book items, and opens a modal list of
 * one genre's items when a folder is tapped. The constructor gets the SQLite connection and starts
 * InitPage, which reads every item once into AllScoreBookItems and builds one tab per genre. The
 * selection handler filters that cached list by the tapped tab's Order, which holds the genre id.
 */
using Acr.UserDialogs;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace IxdeVex.Views.ScoreBook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScoreBookHome : ContentPage
    {
        ViewCell lastCell;
        private static SQLiteAsyncConnection _connection;
        public List<TabListItem> Tabs { get; set; }
        public List<NameValuePair> GenreList { get; set; }
        public List<ScoreBookItem> AllScoreBookItems { get; set; }

        public ScoreBookHome()
        {
            InitializeComponent();
            _connection = DependencyService.Get<ISQLiteDb>().GetConnection();
            Tabs = new List<TabListItem>();
            // InitPage is async void, so the constructor returns before loading finishes and the
            // list stays empty until the awaits complete.
            InitPage();
        }

        public async void InitPage()
        {
            UserDialogs.Instance.ShowLoading("Loading...", MaskType.Clear);
            AllScoreBookItems = await _connection.Table<ScoreBookItem>().ToListAsync();
            GenreList = await Utils.GetGenreList();
            foreach (var item in GenreList.OrderBy(x => x.Name))
            {
                var allUserGenreSong = AllScoreBookItems.Where(x => x.GenreId == item.Id);
                item.Img = "folder.png";
                string fileLabel="";
                if (allUserGenreSong.Count() > 1)
                {
                    fileLabel = "files";
                }
                else if (allUserGenreSong.Count() == 1)
                {
                    fileLabel = "file";
                }
                // Details reads "3 files" for three matching items, "1 file" for one and "no file
                // found" for none.
                Tabs.Add(new TabListItem { Details = allUserGenreSong.Any() ? allUserGenreSong.Count() + " " + fileLabel : "no file found", Img = "folder.png", Order = item.Id, Title = item.Name, FileCount = allUserGenreSong.Count() });
            }
            // Sorting again by Title sets the shown order, so the earlier sort by Name only
            // affects the order in which tabs were added.
            list.ItemsSource = Tabs.OrderBy(x => x.Title);
            UserDialogs.Instance.HideLoading();
        }

        void list_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            if (list.SelectedItem != null)
            {
                var selectedStyle = list.SelectedItem as TabListItem;
                List<ScoreBookItem> selectedGenre = AllScoreBookItems.Where(x => x.GenreId == selectedStyle.Order).ToList();
                // An empty genre shows an alert instead of opening an empty list.
                if (selectedStyle.FileCount == 0)
                {
                    DisplayAlert("No resource", "No files found in selected directory", "OK");
                    return;
                }
                Navigation.PushModalAsync(new NavigationPage(new ScoreBooList(selectedGenre,selectedStyle)));
            }
        }


        void ViewCell_Tapped(object sender, EventArgs e)
        {
            // Clearing the previous highlight keeps only one cell colored.
            if (lastCell != null)
            {
                lastCell.View.BackgroundColor = Color.Transparent;
            }
            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                lastCell = viewCell;
            }
        }


    }
}
