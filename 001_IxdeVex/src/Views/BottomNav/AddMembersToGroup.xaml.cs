/*
 * Lets the user choose people to add to a group and submits their ids. InitPage loads every app
 * user and keeps those who are neither listed in Members nor the current user, as NonMembersUsers.
 * The add and remove buttons move a user between NonMembersUsers and Beneficiaries, and the two
 * search boxes filter each list for display. The continue button sends the Beneficiaries' ids with
 * the group id through Utils.AddMembersToGroup. It then opens the settings page if the call
 * reports no error.
 */
using IxdeVex.Views.BottomNav;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex.Views.BottomNav
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddMembersToGroup : ContentPage
    {
        /// <summary>
        /// Holds the last highlighted cell so that the next tap can clear its background; only one
        /// cell stays highlighted.
        /// </summary>
        ViewCell lastCell;

        public ObservableCollection<AppUser> NonMembersUsers { get; set; }
        public ObservableCollection<AppUser> Beneficiaries { get; set; }
        public ObservableCollection<GroupMemberModel> Members { get; set; }
        public List<AppUser> AllUsers { get; set; }
        public GroupSummary Group { get; set; }
        /// <summary>
        /// The constructor creates both collections before starting InitPage, which fills
        /// NonMembersUsers. It does not wait for InitPage, so the user grid is bound only after the
        /// users have loaded.
        /// </summary>
        public AddMembersToGroup(GroupSummary _group, ObservableCollection<GroupMemberModel> members)
        {
            InitializeComponent();
            NonMembersUsers = new ObservableCollection<AppUser>();
            Beneficiaries = new ObservableCollection<AppUser>();
            Group = _group;
            groupTitle.Text = _group.GroupName;
            AllUsers = new List<AppUser>();
            Members = members;
            InitPage();
        }

        private async void InitPage()
        {
            AllUsers = await Utils.GetAppUsers();

            foreach (var user in AllUsers)
            {
                // Members are matched by Username and the current user by UserId, so a user whose
                // name is already in the group is left out.
                if (!Members.Any(x => x.Username == user.Username) && user.UserId != App.CurrentUser.UserId)
                    NonMembersUsers.Add(user);
            }

            usersGrid.ItemsSource = NonMembersUsers;
        }

        private void userSearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(userSearchTxt.Text))
                {
                    // The match is a trimmed, case-insensitive substring test, so typing " ANN"
                    // matches the username "joanne". The filtered result is a copy, so adds and
                    // removes don't show in it until the text changes.
                    var filtered = NonMembersUsers.Where(x => x.Username.Trim().ToLower().Contains(userSearchTxt.Text.Trim().ToLower())).ToList();
                    // Clears the grid's source before assigning the new list.
                    usersGrid.ItemsSource = null;
                    usersGrid.ItemsSource = filtered;
                }
                else
                {
                    usersGrid.ItemsSource = null;
                    usersGrid.ItemsSource = NonMembersUsers;
                }
                BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }
        private void addUser_Clicked(object sender, EventArgs e)
        {
            var sent = sender as Button;
            var item = sent.BindingContext as AppUser;

            // The same object moves between the two collections, so a user is never listed in
            // both.
            NonMembersUsers.Remove(item);
            Beneficiaries.Add(item);

            usersGrid.SelectedItem = null;

            // Clearing both boxes fires their TextChanged handlers when they held text, which
            // rebinds each grid to its full collection.
            userSearchTxt.Text = string.Empty;
            beneficiarySearchTxt.Text = string.Empty;
        }

        private void beneficiarySearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(beneficiarySearchTxt.Text))
                {
                    var filtered = Beneficiaries.Where(x => x.Username.Trim().ToLower().Contains(beneficiarySearchTxt.Text.Trim().ToLower())).ToList();
                    beneficiaryUsersGrid.ItemsSource = null;
                    beneficiaryUsersGrid.ItemsSource = filtered;
                }
                else
                {
                    beneficiaryUsersGrid.ItemsSource = null;
                    beneficiaryUsersGrid.ItemsSource = Beneficiaries;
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
            var sent = sender as Button;
            var item = sent.BindingContext as AppUser;

            // Returns the user to the end of NonMembersUsers, not to their earlier place in the
            // list.
            Beneficiaries.Remove(item);
            NonMembersUsers.Add(item);

            usersGrid.SelectedItem = null;

            userSearchTxt.Text = string.Empty;
            beneficiarySearchTxt.Text = string.Empty;
        }

        private async void continueBtn_Clicked(object sender, EventArgs e)
        {
            // An empty selection stops here, before any request is sent.
            if (!Beneficiaries.Any())
            {
                await DisplayAlert("No beneficiary", "Select at least one beneficiary", "OK");
                return;
            }

            var payload = new AddMembersToGroupModel
            {
                GroupId = Group.GroupId,
                NewMembers = new List<Guid>()
            };
            
            foreach (var beneficiary in Beneficiaries)
            {
                payload.NewMembers.Add(beneficiary.UserId);
            }

            var response = await Utils.AddMembersToGroup(payload);

            // On an error the alert shows the response's message and the page stays open, so the
            // current selection is kept.
            if(response.Error)
            {
                await DisplayAlert("Error", response.Message, "OK");
                return;
            }

            // Picks the singular noun for a count of one, giving "1 member added to group" or "3
            // members added to group".
            string text = Beneficiaries.Count() == 1 ? " member" : " members";
            await DisplayAlert("Success!", Beneficiaries.Count().ToString() + text + " added to group", "OK");
            await Navigation.PushModalAsync(new NavigationPage(new SettingsPage()));
        }
        private void usersGrid_ItemTapped(object sender, ItemTappedEventArgs e)
        {

        }
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (lastCell != null)
                {
                    lastCell.View.BackgroundColor = Color.Transparent;
                }

                // Assumes the sender is a ViewCell; any exception here is swallowed and nothing is
                // highlighted.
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
    }
}
