/*
 * Starts a hosted card payment for a generated transaction reference and shows its checkout link
 * in a web view. It then polls that transaction's status every five seconds until it succeeds or
 * the attempt limit is reached. On success the masked card details from the status response are
 * copied into page properties, and OfferValue uses the constructor's optional arguments to choose
 * what to fulfil: a score purchase (staff PDF or other formats), a new subscription, a renewal or
 * an upgrade. These paths post the card details to the backend and navigate modally to a download
 * page or the bottom navigation page, and some also update the locally stored user row.
 */
using Acr.UserDialogs;
using IxdeVex.Views.BottomNav;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite;

namespace IxdeVex.Views.CardPayment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCardPage : ContentPage
    {
        /// <summary>
        /// Supplies TotalAmt, which is both the amount charged at initiation and, for new
        /// subscriptions, the amount reported to the backend.
        /// </summary>
        public PaymentOrder Payment { get; set; }
        /// <summary>
        /// When set and no score is given, a successful payment is treated as a new subscription.
        /// </summary>
        private NewSubscriberModel _subscribtion;
        /// <summary>
        /// One GUID per page instance; it links the initiation request to every status poll, so a
        /// new page means a new transaction.
        /// </summary>
        public string TransRef { get; set; }
        public string CardName { get; set; }
        public string CardNumber { get; set; }
        public string CardExpiry { get; set; }
        public string CCV { get; set; }
        public string CardType { get; set; }
        public bool IsRenewal { get; set; }
        /// <summary>
        /// Supplies AmountPaid and NumberOfMonths for a renewal; it is used only when IsRenewal is
        /// also true.
        /// </summary>
        public UpdateClientSubscriptionModel RenewalModel { get; set; }
        public bool IsUpGrade { get; set; }
        /// <summary>
        /// Supplies AmountPaid and SelectedPackageId for an upgrade; it is used only when IsUpGrade
        /// is also true.
        /// </summary>
        public UpdateClientSubscriptionModel UpgradeModel { get; set; }
        /// <summary>
        /// Static, so all instances share one connection, and each new page replaces it with the
        /// one returned by the SQLite service.
        /// </summary>
        private static SQLiteAsyncConnection _connection;
        private PurchaseModel purchase;
        private ScoreModel score;
        /// <summary>
        /// Files chosen for the other-formats path; that path needs it to be non-null, because each
        /// format flag is computed by searching it.
        /// </summary>
        private List<string> fileList;
        /// <summary>
        /// Chooses between the other-formats and staff-PDF paths whenever a score is supplied.
        /// </summary>
        private bool _buyingOtherFormats;
        public AddCardPage(PaymentOrder model
                , NewSubscriberModel sub = null
                , PurchaseModel _purchase = null
                , ScoreModel _score = null
                , bool buyingOtherFormats = false
                , List<string> _fileList = null
                , bool isRenewal = false
                , UpdateClientSubscriptionModel renewalModel = null
                , bool isUpgrade = false
                , UpdateClientSubscriptionModel upgradeModel = null)
        {
            InitializeComponent();
            Payment = model;
            _subscribtion = sub;
            _connection = DependencyService.Get<ISQLiteDb>().GetConnection();
            purchase = _purchase;
            this.score = _score;
            TransRef = Guid.NewGuid().ToString();
            this.fileList = _fileList;
            _buyingOtherFormats = buyingOtherFormats;
            IsRenewal = isRenewal;
            RenewalModel = renewalModel;
            IsUpGrade = isUpgrade;
            UpgradeModel = upgradeModel;
            // Init is async void, so the constructor returns before the payment is initiated and
            // polling begins.
            Init();
        }

        public async void Init()
        {
            // The attempt count is reset here and again when polling starts.
            ResponsAttempts = 0;
            //Set Flutter Customer
            FlutterCustomer Customer = new FlutterCustomer
            {
                email = (!string.IsNullOrEmpty(App.CurrentUser.Email)) ? App.CurrentUser.Email : Utils.GenerateRandomEmail(App.CurrentUser.Username),
                name = App.CurrentUser.Username,
                phonenumber = App.CurrentUser.Phone
            };

            //Set Customization
            Customizations Customization = new Customizations
            {
                description = "",
                title = "ElnoVik Payments",
                logo = $"{App.ApiUrl}Images/logo.png"
            };
            // The payment is initiated with TransRef as tx_ref, so the same reference can later be
            // used to look up its status.
            var result = await FlutterApiHelper.InitiateTransaction(new InitiateCardPaymentModel
            {
                tx_ref = TransRef,
                amount = Payment.TotalAmt.ToString(),
                currency = App.IsGhanaUser.Value ? "GHS" : "USD",
                payment_options = "card",
                redirect_url = $"{App.ApiUrl}Payments/CardPaymentCompleted/",
                customer = Customer,
                customizations = Customization
            });

            // When initiation fails or returns no link, the web view keeps its current source, but
            // polling still starts.
            if (result != null && !string.IsNullOrEmpty(result.data.link))
            {
                webView.Source = result.data.link;
            }

            // Together with the delay inside the loop, the first status check happens about ten
            // seconds after initiation.
            await Task.Delay(5000);
            WaitForPayment();
        }
        public int ResponsAttempts { get; set; }
        /// <summary>
        /// Polls the transaction until it reports "successful" or 200 checks have failed; at five
        /// seconds per check this is roughly 1000 seconds before the timeout alert, plus request
        /// time.
        /// </summary>
        async void WaitForPayment()
        {
            ResponsAttempts = 0;
            while (true)
            {
                // The limit is tested before each wait, so exactly 200 requests are made before
                // the timeout alert is shown.
                if (ResponsAttempts >= 200)
                {
                    await DisplayAlert("Timeout", "Transaction timeout", "OK");
                    break;
                }
                //Wait for 5 seconds before making the request
                await Task.Delay(5000);

                var response = await Utils.GetCardTransactionDetails(TransRef);
                // Only the status "successful" ends the loop with fulfilment; any other status or
                // an error response counts as one more failed attempt.
                if (!response.Error && response.data.status == "successful")
                {
                    CardName = response.data.customer.name + ", " + response.data.customer.email;
                    // Masks the card, e.g. first six "411111" and last four "1111" give
                    // "411111****1111".
                    CardNumber = response.data.card.first_6digits + "****" + response.data.card.last_4digits;
                    CardType = response.data.card.type;
                    CardExpiry = response.data.card.expiry;
                    OfferValue();
                    break;
                }

                ResponsAttempts = ResponsAttempts + 1;
            }
        }
        /// <summary>
        /// A score purchase takes priority and returns early; otherwise the subscription, renewal
        /// and upgrade checks run in sequence, and because they are independent, more than one can
        /// run if several models were supplied.
        /// </summary>
        private async void OfferValue()
        {
            ///if it is standard subcription, show conformations
            ///Update subscription
            ///if it is staff pdf, display conformation
            ///record purchase and user has the right to view the pdf and other music formats
            ///if it is solfa pdf or audio or lyrics or midi
            ///record purchase and user has the right to view the pdf and other music formats
            if (score != null)
            {
                //Check if you are buying staff to refrain from greyed buttons
                if (_buyingOtherFormats) await ProcessOtherFormatsPurchase();
                else await ProcessStaffPdfPurchase();
                // Returning here keeps a score purchase from also running any subscription,
                // renewal or upgrade step.
                return;
            }
            else if (_subscribtion != null)
            {
                await ProcessSubscription();
            }
            if (IsRenewal && RenewalModel !=null)
            {
                await RenewSubscription();
            }

            if (IsUpGrade && UpgradeModel !=null)
            {
                await UpgradeSubscription();
            }
        }

        /// <summary>
        /// Sends the renewal under the current subscription profile with the card details captured
        /// from the poll, then shows the backend's message; on success it resets navigation to the
        /// first bottom-nav tab.
        /// </summary>
        public async Task RenewSubscription()
        {
            try
            {
                // TransReference is a fresh GUID rather than TransRef, so the backend record
                // carries a different reference from the payment.
                var renewal = await Utils.RenewSubscription(new UpdateClientSubscriptionModel
                {
                    AmountPaid = RenewalModel.AmountPaid,
                    ClientId = App.CurrentUser.UserId,
                    CreatedDate = DateTime.Now,
                    DebitPhoneNumber = string.Empty,
                    Id = Guid.NewGuid(),
                    PaidBy = "CARD",
                    SubscriptionTypeId = App.CurrentSubscriptionProfile.Id,
                    TransReference = Guid.NewGuid().ToString(),
                    NumberOfMonths = RenewalModel.NumberOfMonths,
                    IsDollarPayment = true,
                    CardName = CardName,
                    CardNumber = CardNumber,
                    CardType = CardType,
                    CCV = CCV,
                    ClientName = CardName,
                    Expiry = CardExpiry
                });
                await Task.Delay(2000);
                UserDialogs.Instance.HideLoading();
                if (renewal.Error)
                {
                    await DisplayAlert("Error", renewal.Message, "OK");
                }
                else
                {
                    await DisplayAlert("Success!", renewal.Message, "OK");
                    await Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Runs only when both a score and a purchase record were passed; the thank-you alert
        /// appears before the purchase is posted, and the download page receives only the staff
        /// file.
        /// </summary>
        public async Task ProcessStaffPdfPurchase()
        {
            if (score != null && purchase != null)
            {
                await DisplayAlert("Purchase", "Thanks for the purchase", "OK");
                //Download the staff
                List<string> files = new List<string>
                    {
                        score.Staff
                    };

                purchase.CardCVV = CCV;
                purchase.CardName = CardName;
                purchase.CardNumber = CardNumber;
                purchase.CardExpDate = CardExpiry;
                purchase.PayBy = "CARD";
                // The four flags match staff, solfa, lyrics and human audio, in the same order
                // used by the other-formats path.
                await Utils.PostPurchaseToBackEnd(purchase, score, true, false, false, false);
                await Navigation.PushModalAsync(new DownloadFiles(files, score, purchase));
            }
        }
        private async Task ProcessOtherFormatsPurchase()
        {
            // Each format flag is true when the score's file name for that format is in the chosen
            // list, so the backend is told which formats were bought.
            bool isSolfa = fileList.Any(x => x.ToString() == score.Solfa);
            bool isLyrics = false;
            // Lyrics is converted with ToString only when it is not null, so a score without
            // lyrics leaves isLyrics false.
            if (score.Lyrics != null)
                isLyrics = fileList.Any(x => x.ToString() == score.Lyrics.ToString());

            bool isHumanAudio = fileList.Any(x => x.ToString() == score.HumanAudio);
            purchase.CardCVV = CCV;
            purchase.CardName = CardName;
            purchase.CardNumber = CardNumber;
            purchase.CardExpDate = CardExpiry;
            purchase.PayBy = "CARD";
            await Utils.PostPurchaseToBackEnd(purchase, score, false, isSolfa, isLyrics, isHumanAudio);

            // The download page receives the full chosen list, not just the formats that matched.
            await Navigation.PushModalAsync(new DownloadFiles(fileList, score, purchase));
        }
        private async Task ProcessSubscription()
        {
            try
            {
                if (_subscribtion != null)
                {
                    _subscribtion.CardCVV = CCV;
                    _subscribtion.CardName = CardName;
                    _subscribtion.CardNumber = CardNumber;
                    _subscribtion.CardExpDate = CardExpiry;
                    // Copying TotalAmt here makes AmountPaid below equal the amount that was
                    // charged.
                    _subscribtion.TotalAmtDue = Payment.TotalAmt;
                }

                //Fire a request to the backend to update the client to subcription
                UserDialogs.Instance.ShowLoading("Updating subscription, please wait...", MaskType.None);
                var update = await Utils.UpdateSubscription(new UpdateClientSubscriptionModel
                {
                    AmountPaid = _subscribtion.TotalAmtDue,
                    ClientId = App.CurrentUser.UserId,
                    CreatedDate = DateTime.Now,
                    Id = Guid.NewGuid(),
                    PaidBy = "CARD",
                    SubscriptionTypeId = _subscribtion.SubscriberType,
                    TransReference = Guid.NewGuid().ToString(),
                    CardName = _subscribtion.CardName,
                    CardType = "",
                    CardNumber = _subscribtion.CardNumber,
                    CCV = _subscribtion.CardCVV,
                    Expiry = _subscribtion.CardExpDate,
                    IsDollarPayment = true
                });
                await Task.Delay(2000);
                UserDialogs.Instance.HideLoading();
                if (update.Error)
                {
                    await DisplayAlert("Error", update.Message, "OK");
                }
                else
                {
                    if (!update.Error)
                    {
                        await DisplayAlert("Success", update.Message, "OK");
                        // The first stored SignUpModel row is treated as the signed-in user; if
                        // there is none, the local update and navigation are both skipped, leaving
                        // only the success alert.
                        var userDetails = _connection.Table<SignUpModel>().ToListAsync().Result.FirstOrDefault();
                        if (userDetails != null)
                        {
                            // Both the stored row and the in-memory user get the new type, so they
                            // agree without waiting for a reload.
                            userDetails.SubscriberTypeId = _subscribtion.SubscriberType;
                            App.CurrentUser.SubscriberTypeId = _subscribtion.SubscriberType;
                            await _connection.UpdateAsync(userDetails);
                            await Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the upgrade to the chosen package; on success it writes the new type id and name
        /// to the stored user and makes that row the current user before resetting navigation.
        /// </summary>
        public async Task UpgradeSubscription()
        {
            UserDialogs.Instance.ShowLoading("Processing payment, please wait...", MaskType.None);
            await Task.Delay(2000);
            var upgrade = await Utils.UpgradeSubscription(new UpdateClientSubscriptionModel
            {
                AmountPaid = UpgradeModel.AmountPaid,
                ClientId = App.CurrentUser.UserId,
                CreatedDate = DateTime.Now,
                DebitPhoneNumber = null,
                Id = Guid.NewGuid(),
                PaidBy = "CARD",
                SubscriptionTypeId = UpgradeModel.SelectedPackageId,
                TransReference = Guid.NewGuid().ToString(),
                IsDollarPayment = true,
                CardName = CardName,
                CardNumber = CardNumber,
                CardType = CardType,
                CCV = CCV,
                ClientName = CardName,
                Expiry = CardExpiry
            });
            await Task.Delay(2000);
            UserDialogs.Instance.HideLoading();
            if (upgrade.Error)
            {
                await DisplayAlert("Error", upgrade.Message, "OK");
            }
            else
            {
                var _user = _connection.Table<SignUpModel>().ToListAsync().Result.FirstOrDefault();
                if (_user != null)
                {
                    _user.SubscriberTypeId = UpgradeModel.SelectedPackageId;
                    // The display name is derived from the package id, so the stored id and name
                    // stay consistent.
                    _user.SubscriberTypeName = Utils.GetSubsctiberTypeName(UpgradeModel.SelectedPackageId);
                    await _connection.UpdateAsync(_user);
                    await _connection.UpdateAsync(_user);
                    // Replaces the in-memory user with the stored row, so later code sees the
                    // upgraded type.
                    App.CurrentUser = _user;
                }

                await DisplayAlert("Success!", upgrade.Message, "OK");
                await Navigation.PushModalAsync(new NavigationPage(new BottomNavigationPage(0)));
            }
        }

        /// <summary>
        /// Handles only score purchases, routing them the same way as OfferValue; when no score is
        /// set, the button does nothing.
        /// </summary>
        private async void PayBtn_Clicked(object sender, EventArgs e)
        {
            if (score != null)
            {
                if (_buyingOtherFormats) await ProcessOtherFormatsPurchase(); else await ProcessStaffPdfPurchase();
            }
        }
    }
}
