/*
 * Shows a group's members. The constructor loads them from Utils.GetGroupMembers into one
 * ObservableCollection behind a loading overlay and binds it to membersGrid. OnAppearing fetches
 * again and rewrites the header with a member count. Tapping a cell highlights it and clears the
 * one before via lastCell. The remove button asks for confirmation, calls
 * Utils.RemoveMemberFromGroup and, on success, removes the item from the same bound collection.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace IxdeVex.Views.BottomNav
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupMembers : ContentPage
    {
        public GroupSummary Group { get; set; }
        public ObservableCollection<GroupMemberModel> Members { get; set; }
        /// <summary>
        /// The last highlighted cell, kept so its background can be reset on the next tap.
        /// </summary>
        private ViewCell lastCell;
        public GroupMembers(GroupSummary group)
        {
            InitializeComponent();
            this.Group = group;
            this.Members = new ObservableCollection<GroupMemberModel>();
            this.groupNameTxt.Text= group.GroupName+"-" +group.Details;
            this.BindingContext = this;
            // InitPage is async void and not awaited, so the constructor returns before members
            // are loaded.
            this.InitPage();
        }
        protected async override  void OnAppearing()
        {
            var data = await Utils.GetGroupMembers(Group.GroupId);
            // A count of 1 gives "1 member"; 0 or 2 and more give, for example, "3 members". This
            // replaces the name-details text set in the constructor.
            var suffix = data.Count() == 1 ? "member" : "members";
            this.groupNameTxt.Text = data.Count().ToString()+" "+suffix;
        }
        private async void InitPage()
        {
            UserDialogs.Instance.ShowLoading("loading...", MaskType.Clear);
            var members =await Utils.GetGroupMembers(Group.GroupId);
            foreach (var member in members)
            {
                Members.Add(member);
            }
            UserDialogs.Instance.HideLoading();
            // ItemsSource is set only after the loop, so the grid is first shown fully filled.
            this.membersGrid.ItemsSource = Members;
        }

        private void addMoreMembersBtn_Clicked(object sender, EventArgs e)
        {
            // The same Members instance is passed on, so both pages share one collection.
            Navigation.PushModalAsync(new NavigationPage(new AddMembersToGroup(Group,Members)));
        }
        void membersGrid_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
        void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {

                // On the first tap lastCell is null and nothing is reset.
                if (lastCell != null)
                {
                    lastCell.View.BackgroundColor = Color.Transparent;
                }
                var viewCell = (ViewCell)sender;
                if (viewCell.View != null)
                {
                    viewCell.View.BackgroundColor = Color.FromHex("#D4E6F1");
                    // Cells whose View is null are neither highlighted nor remembered.
                    lastCell = (ViewCell)sender;
                }
            }
            catch (Exception)
            {

            }
        }

        private async void RemovebeneficiaryBtn_OnClicked(object sender, EventArgs e)
        {
            var data = (sender as Button)?.BindingContext as GroupMemberModel;
            var response = await DisplayActionSheet("Remove member from group? " + data.MemberName, "Cancel", null, "Yes, remove", "No");

            switch (response)
            {
                case "Cancel":
                    break;
                case "Yes, remove":
                var removeResult = await Utils.RemoveMemberFromGroup(this.Group.GroupId,data.ClientId);
                // On error the message is shown and Members is left unchanged.
                if (removeResult.Error)
                {
                    await DisplayAlert("Error!", removeResult.Message, "OK");
                    return;
                }
                    this.Members.Remove(data);
                    var suffix = this.Members.Count() == 1 ? " Member" : " Members";
                    // This header uses a different form, for example "Team-2 Members", than the
                    // one OnAppearing writes.
                    this.groupNameTxt.Text = this.Group.GroupName + "-" + this.Members.Count().ToString()+suffix;
                    await DisplayAlert("Success!", "member removed from group", "OK");

                    break;
                case "No":
                    break;
                default:
                    break;
            }

        }
    }
}
