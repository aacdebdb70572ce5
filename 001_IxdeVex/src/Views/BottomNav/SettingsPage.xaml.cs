/*
 * Shows the current user's groups in groupGrid, loaded through Utils.GetClientGroups. InitPage
 * reloads the list when the page is built, on each appearance, on pull-to-refresh and after a
 * successful rename or delete. The edit and delete icons read their group from their own binding
 * context, call Utils, report the outcome in an alert and then reload. Tapping a row opens that
 * group's members in a modal page, and the new-group button opens AddNewGroup the same way.
 */
using Plugin.LocalNotifications;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// Holds the row highlighted last, so the next tap can clear its background.
        /// </summary>
        ViewCell lastCell;
        public List<GroupSummary> Groups { get; set; }
        public SettingsPage()
        {
            InitializeComponent ();
            InitPage();
        }

        /// <summary>
        /// Being async void, callers cannot await it, and the list is assigned only after the fetch
        /// completes.
        /// </summary>
        async void InitPage()
        {
            Groups = await Utils.GetClientGroups(App.CurrentUser.UserId);

            // Setting ItemsSource to null first drops the current rows before the new list is
            // bound.
            if (groupGrid.ItemsSource !=null)
            {
                groupGrid.ItemsSource = null;
            }

            groupGrid.ItemsSource = Groups;
            // Stops the pull-to-refresh spinner started by groupGrid_Refreshing.
            groupGrid.IsRefreshing = false;

        }


        protected override void OnAppearing()
        {
            InitPage();
        }

        async private void Edit_Tapped(object sender, EventArgs e)
        {
            GroupSummary selectedGroup = (sender as Image).BindingContext as GroupSummary;
            // The prompt is prefilled with the current name and limited to 200 characters;
            // cancelling yields null, so the check below skips both cancel and an emptied field.
            string newGroupName = await DisplayPromptAsync("Edit group name", null, "Save", null, selectedGroup.GroupName, 200, Keyboard.Text, selectedGroup.GroupName);
            if (!string.IsNullOrEmpty(newGroupName))
            {
                ApiResponse result = await Utils.EditGroupName(selectedGroup.GroupId, newGroupName);
                if (result.Error)
                {
                    await DisplayAlert("Error!", result.Message, "OK");
                }
                else
                {
                    await DisplayAlert("Success!", "group name edited", "OK");
                    InitPage();
                }

            }
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Any exception, such as a sender that is not a ViewCell, is swallowed and leaves
                // the highlight unchanged.
                if (lastCell != null)
                    lastCell.View.BackgroundColor = Color.Transparent;
                var viewCell = (ViewCell)sender;
                if (viewCell.View != null)
                {
                    viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                    lastCell = viewCell;
                }
            }
            catch (Exception)
            {

            }
        }

        async private void Delete_Tapped(object sender, EventArgs e)
        {
            GroupSummary selectedGroup = (sender as Image).BindingContext as GroupSummary;
            string action = await DisplayActionSheet("Delete group? " + selectedGroup.GroupName, "Cancel", null, "Yes, delete", "No");
            // The cases match the button labels passed above, so only "Yes, delete" calls the API;
            // any other result falls through with no change.
            switch (action)
            {
                case "Cancel":
                    break;
                case "No":
                    break;
                case "Yes, delete":
                    ApiResponse result = await Utils.DeleteGroup(selectedGroup.GroupId);
                    if (result.Error)
                    {
                        await DisplayAlert("Error!", result.Message, "OK");
                    }
                    else
                    {
                        await DisplayAlert("Success!", "group deleted", "OK");
                        InitPage();
                    }
                    break;
                default:
                    break;
            }
        }

        private void newGroupBtn_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new NavigationPage(new AddNewGroup()));

        }

        private void groupGrid_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped group is taken from SelectedItem and handed to GroupMembers.
            if (groupGrid.SelectedItem != null)
            {
                GroupSummary selectedGroup = groupGrid.SelectedItem as GroupSummary;
                Navigation.PushModalAsync(new NavigationPage(new GroupMembers(selectedGroup)));
            }
        }

        private void groupGrid_Refreshing(object sender, EventArgs e)
        {
            InitPage();
        }
    }
}
