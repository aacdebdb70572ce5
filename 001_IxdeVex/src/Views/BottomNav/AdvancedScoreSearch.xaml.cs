/*
 * Builds a Xamarin.Forms search page that loads filter options into pickers and then runs a score
 * search from the user's choices. The constructor creates empty lists and starts InitPage, which
 * fetches genres, levels, themes, prices and composers through Utils and builds the period and
 * sort lists itself. Those lists only reach the pickers after every fetch finishes.
 * SearchBtn_OnClicked reads the price slider and each picker into an AdvancedSearchParams, calls
 * Utils.AdvancedSearch, stores the results on App and opens a modal page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdvancedScoreSearch : ContentPage
    {
        /// <summary>
        /// The five fetched lists are replaced by new instances once their Utils calls return, so
        /// these constructor-made lists only hold them until then.
        /// </summary>
        public List<NameValuePair> GenreList { get; set; }
        public List<NameValuePair> DifficultyList { get; set; }
        public List<NameValuePair> ThemeList { get; set; }
        public List<NameValuePair> PriceList { get; set; }
        public List<NameValuePair> Composers { get; set; }
        public List<NameValuePair> PeriodList { get; set; }
        public List<NameValuePair> SortByList { get; set; }
        public AdvancedScoreSearch()
        {
            InitializeComponent();
            GenreList = new List<NameValuePair>();
            DifficultyList = new List<NameValuePair>();
            ThemeList = new List<NameValuePair>();
            PriceList = new List<NameValuePair>();
            Composers = new List<NameValuePair>();
            PeriodList = new List<NameValuePair>();
            SortByList = new List<NameValuePair>();
            // InitPage is async void, so the constructor returns at its first await and the page
            // appears with a loading overlay while the pickers are still unfilled.
            this.InitPage();
        }

        private async void InitPage()
        {
            try
            {
                UserDialogs.Instance.ShowLoading("loading filters, please wait...", MaskType.Clear);
                // Waits a fixed one second before the first request.
                await Task.Delay(1000);
                //get genre
                GenreList = await Utils.GetGenreList();
                //get difficulty levels
                DifficultyList = await Utils.GetDifficultyLevel();
                //get themes
                ThemeList = await Utils.GetThemes();
                //get Prices
                PriceList = await Utils.GetPrices();

                //get Composers
                Composers = await Utils.GetComposers();

                //Period list
                PeriodList.Add(new NameValuePair()
                {
                    Name = "This week(last seven days)",
                    Id = 1
                });
                PeriodList.Add(new NameValuePair()
                {
                    Name = "This month",
                    Id = 2
                });
                PeriodList.Add(new NameValuePair()
                {
                    Name = "Last 3 months",
                    Id = 3
                });
                PeriodList.Add(new NameValuePair()
                {
                    Name = "Last 6 months",
                    Id = 4
                });
                PeriodList.Add(new NameValuePair()
                {
                    Name = "This year",
                    Id = 5
                });
                PeriodList.Add(new NameValuePair()
                {
                    Name = "All time",
                    Id = 6
                });

                //sort by
                SortByList.Add(new NameValuePair()
                {
                    Name = "Price",
                    Id = 1
                });
                SortByList.Add(new NameValuePair()
                {
                    Name = "By popularity",
                    Id = 2
                });
                SortByList.Add(new NameValuePair()
                {
                    Name = "Recently added",
                    Id = 3
                });

                /*---------using the collected data----------------*/
                GenrePicker.ItemsSource = GenreList;
                LevelPicker.ItemsSource = DifficultyList;
                ThemePicker.ItemsSource = ThemeList;
                // Composers named exactly "Other" (a case-sensitive match) are left out of the
                // picker only; the Composers property still holds them.
                ComposerPicker.ItemsSource = Composers.Where(x=>x.Name!="Other").ToList();
                PeriodPicker.ItemsSource = PeriodList;
                SortByPicker.ItemsSource = SortByList;
                /*--------------------------------------------------*/
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                // Any failing fetch jumps here before a single picker has been filled, since all
                // ItemsSource assignments come after the last fetch, so the page stays with empty
                // pickers.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Connection Error", "Error in connection to server. Please check your internet connection and try again", "OK");
            }
        }

        private async void SearchBtn_OnClicked(object sender, EventArgs e)
        {
            // The connectivity check runs before the loader is shown, so this early return leaves
            // no overlay on screen.
            if (!App.IsConnected())
            {
                await DisplayAlert("Connection Error", "Internet connection failed", "OK");
                return;
            }
            UserDialogs.Instance.ShowLoading("applying filters, please wait...", MaskType.Clear);
            await Task.Delay(1000);
            // The lower bound is always the slider's fixed Minimum and the upper bound is its
            // current Value, so a slider at minimum 0 and value 25.5 gives MinPrice 0 and MaxPrice
            // 25.5.
            var filter = new AdvancedSearchParams
            {
                MinPrice = decimal.Parse(PriceSlider.Minimum.ToString()),
                MaxPrice = decimal.Parse(PriceSlider.Value.ToString())
            };
            // A picker with nothing selected leaves its filter field at the AdvancedSearchParams
            // default, and each selected item contributes only its Id.
            if (GenrePicker.SelectedItem != null)
            {
                filter.GenreId = (GenrePicker.SelectedItem as NameValuePair).Id;
            }
            if (ComposerPicker.SelectedItem != null)
            {
                filter.ComposerId = (ComposerPicker.SelectedItem as NameValuePair).Id;
            }
            if (ThemePicker.SelectedItem != null)
            {
                filter.Theme = (ThemePicker.SelectedItem as NameValuePair).Id;
            }
            if (LevelPicker.SelectedItem != null)
            {
                filter.Level = (LevelPicker.SelectedItem as NameValuePair).Id;
            }
            if (PeriodPicker.SelectedItem != null)
            {
                // Period carries the Id built in InitPage, so picking "Last 3 months" sends 3.
                filter.Period = (PeriodPicker.SelectedItem as NameValuePair).Id;
            }
            if (SortByPicker.SelectedItem != null)
            {
                filter.SortyBy = (SortByPicker.SelectedItem as NameValuePair).Id;
            }

            // A null result is read as a server or connection failure, while an empty list means
            // the search ran but nothing matched.
            var results = await Utils.AdvancedSearch(filter);
            UserDialogs.Instance.HideLoading();
            if (results == null)
            {
                await DisplayAlert("Connection Error", "Error in connection to server. Please check your internet connection and try again", "OK");
                return;
            }
            if (!results.Any())
            {
                await DisplayAlert("No results", "No results scores matched your search parameters", "OK");
                return;
            }
            // Results are passed to the next page through this App property rather than as a
            // constructor argument.
            App.AdvancedSearchResults = results;
            // The bottom navigation page is wrapped in a NavigationPage and pushed modally over
            // this page.
            await Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));
        }
    }
}
