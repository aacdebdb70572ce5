/*
 * A Xamarin.Forms page for choosing other app users to receive a score as a gift. It loads every
 * app user except the current one into an available list. Add and remove buttons move people
 * between that list and a beneficiary list, and each list can be filtered by username. On continue
 * it gives each beneficiary a rounded price, discount and subtotal taken from the score's price,
 * then opens a confirmation page modally with those beneficiaries and the score.
 */
using Plugin.LocalNotifications;
using IxdeVex.Views.Partials;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetScoreForOtherUsers : ContentPage
    {
        /// <summary>
        /// Row highlighted by the last tap, kept so the next tap can clear it and only one row
        /// stays highlighted.
        /// </summary>
        ViewCell lastCell;
        public GetScoreForOtherUsers(ScoreModel _score)
        {
            InitializeComponent();
            Users = new ObservableCollection<AppUser>();
            Beneficiaries = new ObservableCollection<AppUser>();
            PaymentMethods = new List<NameValuePair>();
            this.BindingContext = this;
            if (!App.IsGhanaUser.Value)
            {
                _score.PriceWithoutCcy = App.ScoreUSDPrice;
            }
            // This runs after the USD override, so a score with PriceId 1 ends at 0 in every
            // region; both checks change the caller's ScoreModel itself.
            if(_score.PriceId == 1)
            {
                _score.PriceWithoutCcy = 0;
            }
            score =  _score;
            scoreTitle.Text = _score.Title;
            // InitPage is async void and not awaited, so the page shows before the user list has
            // loaded.
            InitPage();
        }

        public ObservableCollection<AppUser> Users
        {
            get;
            set;
        }
        public ObservableCollection<AppUser> Beneficiaries
        {
            get;
            set;
        }
        public List<NameValuePair> PaymentMethods
        {
            get;
            set;
        }
        public ScoreModel score { get; set; }
        /// <summary>
        /// Resets the busy state that continueBtn_Clicked sets, so the button works again after
        /// returning from the confirmation page.
        /// </summary>
        protected override void OnAppearing()
        {
            loader.IsRunning = false;
            continueBtn.IsEnabled = true;
        }
        async void InitPage()
        {
            var users = await Utils.GetAppUsers();
            // The signed-in user is left out by UserId, so nobody can pick themselves as a
            // beneficiary.
            foreach (var u in users.Where(x => x.UserId != App.CurrentUser.UserId))
            {
                Users.Add(u);
            }
            PaymentMethods = Utils.GetPaymentMethods();
            // Binding the observable collections directly lets later Add and Remove calls show in
            // the grids with no rebinding.
            usersGrid.ItemsSource = Users;
            beneficiaryUsersGrid.ItemsSource = Beneficiaries;
        }

        private void userSearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(userSearchTxt.Text))
                {
                    // Trimmed, lower-cased substring match, so "ann" finds " Anna"; the result is
                    // a snapshot list that won't follow later changes to Users.
                    var res = Users.Where(x => x.Username.Trim().ToLower().Contains(userSearchTxt.Text.Trim().ToLower())).ToList();
                    // Clearing ItemsSource first makes the grid drop its old rows before the new
                    // source is set.
                    usersGrid.ItemsSource = null;
                    usersGrid.ItemsSource = res;
                }
                else
                {
                    usersGrid.ItemsSource = null;
                    usersGrid.ItemsSource = Users;
                }

                this.BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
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
            catch (Exception)
            {
            }
        }

        private void addUser_Clicked(object sender, EventArgs e)
        {
            // The button's BindingContext is the AppUser of the row it sits in.
            var btn = sender as Button;
            var user = btn.BindingContext as AppUser;
            Users.Remove(user);
            Beneficiaries.Add(user);
            usersGrid.SelectedItem = null;
            // Clearing the search fires userSearchTxt_TextChanged, which rebinds the grid to the
            // full Users list, so a moved user leaves the grid even while a filtered snapshot was
            // showing.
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
            var btn = sender as Button;
            var user = btn.BindingContext as AppUser;
            Beneficiaries.Remove(user);
            // The user is appended at the end of Users, not put back in their earlier position.
            Users.Add(user);
            usersGrid.SelectedItem = null;
            userSearchTxt.Text = string.Empty;
        }

        private async void continueBtn_Clicked(object sender, EventArgs e)
        {
            if (!Beneficiaries.Any())
            {
                await DisplayAlert("No beneficiary", "Select at least one beneficiary", "OK");
                return;
            }
            // Disabling the button stops a second tap from pushing the page twice until
            // OnAppearing runs again.
            loader.IsRunning = true; continueBtn.IsEnabled = false;
            foreach (var b in Beneficiaries)
            {
                b.Discount = Math.Round(Utils.ComputeDiscountOnPrice(score.PriceWithoutCcy, b.SubscriberTypeId), 2);
                // Subtotal uses the already-rounded discount: with a price of 10 and a computed
                // discount of 2.346, Discount is 2.35 and Subtotal 7.65.
                b.Subtotal = Math.Round(score.PriceWithoutCcy - b.Discount, 2);
                b.Price = Math.Round(score.PriceWithoutCcy, 2);
            }
            // The live Beneficiaries collection is handed over, so changes made there are seen
            // here too.
            await Navigation.PushModalAsync(new NavigationPage(new ConfirmGiftPurchase(Beneficiaries, score)));
        }

        private void beneficiarySearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(beneficiarySearchTxt.Text))
                {
                    // Same matching and snapshot behaviour as the user search, applied to the
                    // beneficiary list.
                    var res = Beneficiaries.Where(x => x.Username.Trim().ToLower().Contains(beneficiarySearchTxt.Text.Trim().ToLower())).ToList();
                    beneficiaryUsersGrid.ItemsSource = null;
                    beneficiaryUsersGrid.ItemsSource = res;
                }
                else
                {
                    beneficiaryUsersGrid.ItemsSource = null;
                    beneficiaryUsersGrid.ItemsSource = Beneficiaries;
                }

                this.BindingContext = this;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }
    }
}
