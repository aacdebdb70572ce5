/*
 * Builds a two-entry menu page: the constructor fills Tabs through InitPage and binds it to
 * tasklistView, and tapping an entry opens a modal page chosen by the entry's Order.
 * ViewCell_Tapped keeps the tapped row highlighted by remembering it in lastCell.
 */
using Plugin.PaystackInline.Forms.Plugin.Helpers;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.SfDataGrid;
using System;
using System.Collections.Generic;
using IxdeVex.Views.Partials;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.MyShop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TranscribeHome : ContentPage
    {
        /// <summary>
        /// The one row currently highlighted, so the next tap can clear it.
        /// </summary>
        private ViewCell lastCell;
        public List<TabListItem> Tabs { get; set; }
        public TranscribeHome()
        {
            InitializeComponent();

            BindingContext = this;
            Tabs = new List<TabListItem>();
            // With a connection InitPage reaches no await, so both entries are already in Tabs
            // before it becomes the ItemsSource.
            InitPage();
            tasklistView.ItemsSource = Tabs;
        }
        private async void InitPage()
        {
            // Without a connection no entries are added, so the list stays empty.
            if (!App.IsConnected())
            {
                await DisplayAlert("No connection", "Connection to server failed", "OK");
                return;
            }
         
            Tabs.Add(new TabListItem
            {
                Title = "Start New Transcription",
                Details = "Upload your file here to get started. Our team will get back to you within minutes!",
                Order = 1,
            });
            Tabs.Add(new TabListItem
            {
                Title = "Transcription History",
                Details = "Access all your transcription requests here. Check status and download transcribed files to your device",
                Order = 2,
            });
        }
        private void tasklistView_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            if (tasklistView.SelectedItem != null)
            {
                var s = tasklistView.SelectedItem as TabListItem;
                // Order picks the page: 1 opens InitiateTranscription, 2 opens
                // TranscriptionRequests, and any other value does nothing.
                if (s.Order == 1)
                {
                    // Wrapping the page in a NavigationPage gives the modal page its own
                    // navigation stack.
                    Navigation.PushModalAsync(new NavigationPage(new InitiateTranscription()));
                }
                else if (s.Order == 2)
                {
                    Navigation.PushModalAsync(new NavigationPage(new TranscriptionRequests()));
                }
            }
        }
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (lastCell != null)
            {
                lastCell.View.BackgroundColor = Color.Transparent;
            }

            var viewCell = (ViewCell)sender;

            // lastCell only changes when the tapped cell has a View to color.
            if (viewCell.View != null)
            {
                viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                lastCell = viewCell;
            }
        }
    }
}
