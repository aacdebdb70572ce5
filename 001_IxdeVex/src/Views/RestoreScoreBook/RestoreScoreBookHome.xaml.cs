/*
 * Lets the signed-in user pick which score-book purchases to restore, then opens the restore
 * screen with that selection. The user's items are loaded once into ScoreItems, which holds all
 * selection state: row taps, per-row radio buttons and the select-all checkbox each flip an item's
 * IsOn. Searching only swaps the grid's ItemsSource to a filtered list of the same objects, so
 * selections survive filtering. Continue then reads IsOn back from the full ScoreItems collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.RestoreScoreBook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestoreScoreBookHome : ContentPage
    {
        /// <summary>
        /// Holds the most recently highlighted cell so the next tap can clear its background,
        /// keeping one highlighted row at a time.
        /// </summary>
        ViewCell lastCell;
        public System.Collections.ObjectModel.ObservableCollection<ScoreBookPurchaseModel> ScoreItems { get; set; }
        public RestoreScoreBookHome()
        {
            InitializeComponent();
            ScoreItems = new System.Collections.ObjectModel.ObservableCollection<ScoreBookPurchaseModel>();
            // InitPage is async void, so the constructor returns before the items arrive, and the
            // grid is bound only after loading finishes.
            InitPage();
        }
        async void InitPage()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("loading...", Acr.UserDialogs.MaskType.Gradient);
            var scores = await Utils.GetScoreBookItems(App.CurrentUser.UserId);
            foreach (var item in scores)
            {

                ScoreItems.Add(item);
            }
            scoreGrid.ItemsSource = ScoreItems;
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }
        async void scoreGrid_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // Toggles the tapped row's IsOn, finding the row through the grid's SelectedItem
            // rather than the event arguments.
            ScoreBookPurchaseModel s = scoreGrid.SelectedItem as ScoreBookPurchaseModel;
            
            if (s.IsOn )
            {
                s.IsOn = false;
            }
            else
            {
                s.IsOn = true;
            }
        }
        void ViewCell_Tapped(object sender, EventArgs e)
        {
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

        private void searchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {



                if (!string.IsNullOrEmpty(searchTxt.Text))
                {
                    // Matches case-insensitively on the trimmed title or the file type. For
                    // example, a search of " PDF " becomes "pdf" and matches a FileType of "Pdf".
                    var filtered = ScoreItems.Where(x => x.ScoreTitle.Trim().ToLower().Contains(searchTxt.Text.Trim().ToLower())||x.FileType.ToLower().Contains(searchTxt.Text.Trim().ToLower())).ToList();
                    scoreGrid.ItemsSource = null;
                    scoreGrid.ItemsSource = filtered;
                }
                else
                {
                    scoreGrid.ItemsSource = null;
                    scoreGrid.ItemsSource = ScoreItems;
                }
                this.BindingContext = this; ;

            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void Continue_Clicked(object sender, EventArgs e)
        {
            // Reads selections from the full ScoreItems rather than the filtered view, so ticked
            // items hidden by the current search still count.
            List<ScoreBookPurchaseModel> scores = ScoreItems.Where(x => x.IsOn).ToList();
            if (!scores.Any())
            {
                DisplayAlert("No selections", "No score selected", "OK");
                return;
            }
            Navigation.PushModalAsync(new NavigationPage(new RestoringScores(scores)));

        }
        void selectAllCheck_StateChanged(System.Object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            // IsChecked is compared with true and false explicitly, so a null state leaves every
            // item unchanged.
            if (selectAllCheck.IsChecked == true)
            {
                foreach(ScoreBookPurchaseModel s in ScoreItems)
                {
                    s.IsOn = true;
                }
            }
            else
            if (selectAllCheck.IsChecked == false)
            {
                foreach (ScoreBookPurchaseModel s in ScoreItems)
                {
                    s.IsOn = false;
                }
            }
        }

        void SfRadioButton_StateChanged(object sender, StateChangedEventArgs e)
        {
            // Keeps the row's model in step with its radio button, reached through the button's
            // BindingContext. A null IsChecked changes nothing.
            if(e.IsChecked==true)
            {
                (((SfRadioButton)sender).BindingContext as ScoreBookPurchaseModel).IsOn = true;
            }else if (e.IsChecked == false)
            {
                (((SfRadioButton)sender).BindingContext as ScoreBookPurchaseModel).IsOn = false;
            }
        }
    }
}
