/*
 * Lets the user choose which of their client groups receive a score purchase, then works out each
 * chosen group's price before moving on to the group purchase confirmation. The constructor
 * adjusts the score's price, creates the two observable collections, binds the page to itself and
 * starts loading the user's groups into Groups. The add and remove buttons move a row's
 * GroupSummary between Groups and Beneficiaries. Each list has a search box that shows a filtered
 * copy of that list. Continue fills Discount, Price and Subtotal on every beneficiary from its
 * members and hands the same collection to ConfirmGroupPurchase.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetScoreForGroup : ContentPage
    {
        public ObservableCollection<GroupSummary> Groups { get; set; }
        public ObservableCollection<GroupSummary> Beneficiaries { get; set; }

        public List<NameValuePair> PaymentMethods { get; set; }

        public ScoreModel score { get; set; }
        public GetScoreForGroup(ScoreModel _score)
        {
            InitializeComponent();
            if (!App.IsGhanaUser.Value)
            {
                _score.PriceWithoutCcy = App.ScoreUSDPrice;
            }

            // This check runs after the USD override, so PriceId 1 makes the price zero for every
            // user.
            if(_score.PriceId == 1)
            {
                _score.PriceWithoutCcy = 0;
            }

            //Initilize Properties
            Groups = new ObservableCollection<GroupSummary>();
            Beneficiaries = new ObservableCollection<GroupSummary>();
            PaymentMethods = new List<NameValuePair>();
            BindingContext = this;

            //Update Score
            score = _score;
            scoreTitle.Text = _score.Title;

            // InitPage is async void and is not awaited, so the constructor returns before the
            // groups arrive and the grids are filled later.
            InitPage();
        }

        protected override void OnAppearing()
        {
            // Returning from the confirmation modal shows this page again, and this is the only
            // place the button is turned back on after continueBtn_Clicked turns it off.
            loader.IsRunning = false;
            continueBtn.IsEnabled = true;
        }
        private async void InitPage()
        {
            List<GroupSummary> lGroups = await Utils.GetClientGroups(App.CurrentUser.UserId);

            foreach(GroupSummary g in lGroups)
            {
                Groups.Add(g);
            }

            PaymentMethods = Utils.GetPaymentMethods();

            //Update Grids
            usersGrid.ItemsSource = Groups;
            beneficiaryUsersGrid.ItemsSource = Beneficiaries;
        }

        private void userSearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(userSearchTxt.Text))
                {
                    // The match is a case-insensitive substring test on trimmed text, so " sav"
                    // matches "Savings Club". The result is a snapshot list, so later changes to
                    // Groups only appear once the text changes.
                    List<GroupSummary> list = Groups.Where(x => x.GroupName.Trim().ToLower().Contains(userSearchTxt.Text.Trim().ToLower())).ToList();

                    // Setting null first makes the list view rebind even when the same collection
                    // is assigned again.
                    usersGrid.ItemsSource = null;
                    usersGrid.ItemsSource = list;
                }
                else
                {
                    //Update
                    usersGrid.ItemsSource = null;
                    usersGrid.ItemsSource = Groups;
                }

                BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Remembers the highlighted cell so that tapping another cell clears the old highlight and
        /// only one stays coloured.
        /// </summary>
        ViewCell lastCell;
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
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
            catch (Exception)
            {

            }
        }

        private void addUser_Clicked(object sender, EventArgs e)
        {
            // Each row's button inherits the row's GroupSummary as its BindingContext.
            var clientGroup = (sender as Button).BindingContext as GroupSummary;

            Groups.Remove(clientGroup);
            Beneficiaries.Add(clientGroup);

            usersGrid.SelectedItem = null;
            // Clearing the text raises TextChanged, which shows the full Groups list again.
            userSearchTxt.Text = string.Empty;
        }

        private void usersGrid_ItemSelected(object sender, ItemTappedEventArgs e)
        {

        }

        private void beneficiaryUsersGrid_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        private void removebeneficiaryBtn_Clicked(object sender, EventArgs e)
        {
            var clientGroup = (sender as Button).BindingContext as GroupSummary;

            Beneficiaries.Remove(clientGroup);
            Groups.Add(clientGroup);

            usersGrid.SelectedItem = null;
            userSearchTxt.Text = string.Empty;
        }

        private async void continueBtn_Clicked(object sender, EventArgs e)
        {
            if (!Beneficiaries.Any())
            {
                await DisplayAlert("No beneficiary", "Select at least one group", "OK");

                return;
            }

            // The spinner and the disabled button cover the member fetches below and stop a second
            // tap from starting another pass.
            loader.IsRunning = true;
            continueBtn.IsEnabled = false;
            //Update clients score take
            foreach (GroupSummary group in Beneficiaries)
            {
                List<GroupMemberModel> members = await Utils.GetGroupMembers(group.GroupId);

                // The totals start at zero for each group and are assigned rather than added, so
                // pressing continue again recalculates them. For example, with a price of 10 and
                // two members whose discounts are 2 and 0, the group gets Discount 2, Price 20 and
                // Subtotal 18.
                decimal totalDiscount = 0;
                decimal totalPrice = 0;
                decimal totalSubtotal = 0;

                foreach (GroupMemberModel member in members)
                {
                    // Each member's values are rounded to 2 places before they are summed.
                    decimal discount = Math.Round(Utils.ComputeDiscountOnPrice(score.PriceWithoutCcy, member.SubscriptionTypeId), 2);
                    decimal subtotal = Math.Round(score.PriceWithoutCcy - discount, 2);
                    decimal normalPrice = Math.Round(score.PriceWithoutCcy, 2);

                    totalDiscount += discount;
                    totalPrice += normalPrice;
                    totalSubtotal += subtotal;
                }

                group.Discount = totalDiscount;
                group.Price = totalPrice;
                group.Subtotal = totalSubtotal;
            }

            //Push the confirm purchase for group view
            await Navigation.PushModalAsync(new NavigationPage(new ConfirmGroupPurchase(Beneficiaries, score)));
        }

        private void beneficiarySearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(beneficiarySearchTxt.Text))
                {
                    // This is the same trimmed, case-insensitive filter, applied to the
                    // beneficiary list.
                    List<GroupSummary> list = Beneficiaries.Where(x => x.GroupName.Trim().ToLower().Contains(beneficiarySearchTxt.Text.Trim().ToLower())).ToList();

                    beneficiaryUsersGrid.ItemsSource = null;
                    beneficiaryUsersGrid.ItemsSource = list;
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
    }
}
