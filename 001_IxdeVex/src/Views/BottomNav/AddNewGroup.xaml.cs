/*
 * Lets the current user build a group from two lists: the app's other users and the chosen
 * members. Add and remove buttons move an AppUser between the Users and GroupMembers collections.
 * Each list has a search box that filters by username, and clearing it restores the live
 * collection. The continue button checks the connection, the group name and the member count, then
 * sends the name and member ids and opens the settings page on success.
 */
using IxdeVex.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using System.Collections.ObjectModel;

namespace IxdeVex.Views.BottomNav
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddNewGroup : ContentPage
    {
        /// <summary>
        /// Users still available to pick. Once loading finishes, this is usersGrid's source
        /// whenever no search is active.
        /// </summary>
        public ObservableCollection<AppUser> Users { get; set; }
        /// <summary>
        /// Chosen members. Their UserIds make up MemberIdList in the request sent by
        /// continueBtn_Clicked.
        /// </summary>
        public ObservableCollection<AppUser> GroupMembers { get; set; }
        public AddNewGroup()
        {
            InitializeComponent();
            Users = new ObservableCollection<AppUser>();
            GroupMembers = new ObservableCollection<AppUser>();
            // InitPage is async void, so the constructor returns before the fetch ends and both
            // lists stay empty until it completes.
            InitPage();
        }
        private async void InitPage()
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Loading...", MaskType.Black);
                var appUsers = await Utils.GetAppUsers();
                // Leaves the signed-in user out of the pickable list, since that user is sent
                // separately as CreatedBy.
                foreach(var item in appUsers.Where(x => x.UserId != App.CurrentUser.UserId))
                {
                    Users.Add(item);
                }
                usersGrid.ItemsSource = Users;
                beneficiaryUsersGrid.ItemsSource = GroupMembers;
                
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void usersGrid_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }

        private void addUser_Clicked(object sender, EventArgs e)
        {
            // The tapped button's BindingContext is read as its row's AppUser.
            var user = (sender as Button).BindingContext as AppUser;
            Users.Remove(user);
            GroupMembers.Add(user);

            usersGrid.SelectedItem = null;
            // Clearing the search raises userSearchTxt_TextChanged, which points usersGrid back at
            // Users. While a search is active the grid shows a separate ToList copy, and Remove on
            // Users does not update that copy.
            userSearchTxt.Text = string.Empty;
        }

        private void beneficiarySearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(beneficiarySearchTxt.Text))
                {
                    // Case-insensitive substring match on trimmed text. For example, the query "
                    // AN" matches the username "Dana". The result is a snapshot.
                    var search = GroupMembers.Where(x => x.Username.Trim().ToLower().Contains(beneficiarySearchTxt.Text.Trim().ToLower())).ToList();
                    // The source is set to null first so the list drops its old items before
                    // taking the new source.
                    beneficiaryUsersGrid.ItemsSource = null;
                    beneficiaryUsersGrid.ItemsSource = search;
                }
                else
                {
                    beneficiaryUsersGrid.ItemsSource = null;
                    beneficiaryUsersGrid.ItemsSource = GroupMembers;
                }
                BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void beneficiaryUsersGrid_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }

        private void removebeneficiaryBtn_Clicked(object sender, EventArgs e)
        {
            var user = (sender as Button).BindingContext as AppUser;
            GroupMembers.Remove(user);
            Users.Add(user);

            beneficiaryUsersGrid.SelectedItem = null;
            // As with the other list, clearing the search returns beneficiaryUsersGrid from a
            // filtered copy to the live GroupMembers collection.
            beneficiarySearchTxt.Text = string.Empty;
        }

        private async void continueBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Checks run in order (connection, name, members), and each stops at the first
                // failure with its own alert.
                if (!App.IsConnected())
                {
                    await DisplayAlert("Error", "No internet connection", "OK");
                    return;
                }
                if(string.IsNullOrEmpty(TitleTxt.Text))
                {
                    await DisplayAlert("Error", "Missing group name", "OK");
                    Utils.IndicateFieldError(TitleTxt);
                    return;
                }
                if (!GroupMembers.Any())
                {
                    await DisplayAlert("No member", "Select at least one group member", "OK");
                    return;
                }
                // The loader appears only after validation passed, so the early returns above have
                // no loader to hide.
                UserDialogs.Instance.ShowLoading("saving new group", MaskType.Clear);
                var body = new NewGroupModel() { CreatedBy = App.CurrentUser.UserId, GroupName=TitleTxt.Text, MemberIdList = new List<Guid>() };
                foreach(var item in GroupMembers)
                {
                    if (item == null) { return; }
                    body.MemberIdList.Add(item.UserId);
                }
               
                var result = await Utils.AddGroup(body);
                UserDialogs.Instance.HideLoading();
                // The service reports failure through the Error flag, and Message carries the text
                // shown to the user.
                if (result.Error)
                {
                    await DisplayAlert("Error!", result.Message, "OK");
                    return;
                }
                await DisplayAlert("Success!", "New group created", "OK");
                await Navigation.PushModalAsync(new NavigationPage(new SettingsPage()));
            }
            catch (Exception ex)
            {
                // Hides the loader when AddGroup or navigation throws, then shows the exception
                // text.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error!", ex.Message, "OK");
            }
        }

        private void userSearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(userSearchTxt.Text))
                {
                    // Same trimmed, case-insensitive match as the member search, applied to users
                    // not yet chosen.
                    var search = Users.Where(x => x.Username.Trim().ToLower().Contains(userSearchTxt.Text.Trim().ToLower())).ToList();
                    usersGrid.ItemsSource = null;
                    usersGrid.ItemsSource = search;
                }
                else
                {
                    usersGrid.ItemsSource = null;
                    usersGrid.ItemsSource = Users;
                }
                BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }
    }
}
