/*
 * Shows one genre's score book entries as a searchable list, newest first, and opens each entry in
 * a PDF viewer or a sound player. The constructor builds the display models once; searching
 * filters that model list and swaps the list source, while tapping highlights one row at a time.
 */
using IxdeVex.Views.Partials;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.ScoreBook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScoreBooList : ContentPage
    {
		public List<ScoreBookItem> ScoreBookItems { get; set; }
		public List<ScoreBookItemModel> Items { get; set; }

        private ViewCell lastCell;
        private static SQLite.SQLiteAsyncConnection _connection;

        public TabListItem Genre { get; set; }
		public ScoreBooList(List<ScoreBookItem> filteredItems,TabListItem genre)
		{
			InitializeComponent();
            title.Text = "ScoreBook-" + genre.Title;

            ScoreBookItems = filteredItems;
			Genre = genre;
			_connection = DependencyService.Get<ISQLiteDb>().GetConnection();
			Items = new List<ScoreBookItemModel>();
			InitPage();
		}

		private void InitPage()
		{
			// Descending Id puts the highest Id first, so Ids 3, 7, 5 are listed as 7, 5, 3.
			foreach (ScoreBookItem s in this.ScoreBookItems.OrderByDescending(x => x.Id))
			{
				Items.Add(new ScoreBookItemModel
				{
					Title = s.Title,
					Date = s.CreatedDate,
					Type = Utils.GetFormatFromName(s.ResourceServerReference),
					Id = s.Id,
                    EncryptedFile = s.EncryptedFileName, 
                    ServerReference = s.ResourceServerReference
                });
			}

			list.ItemsSource = Items;
		}

        private void list_ItemSelected(object sender, ItemTappedEventArgs e)
        {
			if (list.SelectedItem != null)
			{
				ScoreBookItemModel selectedItem = list.SelectedItem as ScoreBookItemModel;
				// The type is compared in lower case, so "PDF" or "Pdf" opens the viewer; any
				// other type opens the sound player.
				if (selectedItem.Type.ToLower() == "pdf")
				{
					Navigation.PushModalAsync(new NavigationPage(new ViewPdf(selectedItem)));
				}
				else
				{
					Navigation.PushModalAsync(new NavigationPage(new PlaySound(selectedItem)));
				}

			}
		}
		private void searchTxt_TextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				if (!string.IsNullOrEmpty(searchTxt.Text))
				{
					// Titles are matched after trimming and lowering both sides, while types are
					// matched in upper case, so typing "pd" also finds an entry whose type is
					// "Pdf".
					var filteredItems = Items.Where(x => x.Title.Trim().ToLower().Contains(searchTxt.Text.Trim().ToLower()) || x.Type.ToUpper().Contains(searchTxt.Text.Trim().ToUpper())).ToList();

					list.ItemsSource = null;
					list.ItemsSource = filteredItems;
				}
				else
				{
					list.ItemsSource = null;
					list.ItemsSource = Items;
				}

				BindingContext = this;
			}
			catch (Exception ex)
			{
				DisplayAlert("Error", ex.Message, "OK");
			}
		}

		private void ViewCell_Tapped(object sender, EventArgs e)
		{
			//ViewCell does not have an IsSelected property

			//CleanUp prev Tapped ViewCell
			if (lastCell != null)
			{
				lastCell.View.BackgroundColor = Color.Transparent;
			}

			//Manage Tapped ViewCell
			var viewCell = (ViewCell)sender;
			if (viewCell.View != null)
			{
				// Only one row stays highlighted: the previously tapped cell is reset before this
				// one is coloured and remembered.
				viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
				lastCell = viewCell;
			}
		}
	}
}
