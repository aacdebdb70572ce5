/*
 * Takes a mobile-money payment through a hosted checkout page shown in a web view, then applies
 * whatever the payment was for. The constructor stores the order and whichever subscription, score
 * purchase, renewal or upgrade data the caller supplied. It also creates a GUID reference and
 * starts InitPage, which opens the local SQLite connection and calls InitiateMomoPay. That method
 * requests a checkout URL for the amount and reference, loads it into the web view and starts
 * WaitForTransaction, which polls the transaction by the same reference every five seconds. On
 * success it records the debited number and network and calls OfferValue, which dispatches to the
 * handler matching the data given to the constructor.
 */
using Acr.UserDialogs;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MomoPay
    {
        public PaymentOrder Payment { get; set; }
        /// <summary>
        /// Set only when a new subscription is being bought; OfferValue checks it before any other
        /// case.
        /// </summary>
        private NewSubscriberModel _subscribtion;
        public string VodafonePin { get; set; }
        public bool IsRenewal { get; set; }
        public InitiateMomoPayModel payStackMomoRequestModel { get; set; }
        public UpdateClientSubscriptionModel RenewalModel { get; set; }
        public bool IsUpGrade { get; set; }
        public UpdateClientSubscriptionModel UpgradeModel { get; set; }
        /// <summary>
        /// NetworkId and DebitPhoneNumber are filled in by WaitForTransaction from the verified
        /// transaction, not by the caller, and every success handler copies them into its backend
        /// record.
        /// </summary>
        public int NetworkId { get; set; }
        public string DebitPhoneNumber { get; set; }
        /// <summary>
        /// The same GUID is used to start the checkout, to poll its status and as TransReference on
        /// every backend record, so it links all three for one payment.
        /// </summary>
        public string TransRef { get; set; }
        /// <summary>
        /// Static, so it is shared by every instance of the page; it is assigned in InitPage, and
        /// the success handlers read it afterwards.
        /// </summary>
        private static SQLiteAsyncConnection _connection;
        private PurchaseModel purchase;
        private ScoreModel score;
        private bool _buyingOtherFormats;
        private List<string> fileList;

        /// <summary>
        /// Which optional arguments are non-null or true decides the branch OfferValue takes once
        /// payment succeeds.
        /// </summary>
        public MomoPay(PaymentOrder model, NewSubscriberModel newSub = null, 
            PurchaseModel _purchase = null, ScoreModel _score = null,
            bool buyingOtherFormats = false,
            List<string> _fileList = null,
            bool isRenewal = false, UpdateClientSubscriptionModel renewalModel = null,
            bool isUpgrade = false, UpdateClientSubscriptionModel upgradeModel = null)
        {
            try
            {
                InitializeComponent();
                // When offline, the error page is pushed and the constructor returns before any
                // field is set, so no payment is started.
                if (!App.IsConnected())
                {
                    Navigation.PushModalAsync(new Views.ErrorAndEmpty.NoInternetConnectionPage());
                    return;
                }

                Payment = model;
                _subscribtion = newSub;
                purchase = _purchase;
                fileList = _fileList;
                _buyingOtherFormats = buyingOtherFormats;
                score = _score;
                IsRenewal = isRenewal;
                RenewalModel = renewalModel;
                IsUpGrade = isUpgrade;
                UpgradeModel = upgradeModel;
                TransRef = Guid.NewGuid().ToString();
                // InitPage is async void and not awaited, so the constructor returns while the
                // payment is still being set up, and exceptions it rethrows are not caught by this
                // try block.
                InitPage();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private async void InitPage()
        {
            try
            {

                // The connection must exist before a success handler reads the cached user row
                // from it.
                _connection = DependencyService.Get<ISQLiteDb>().GetConnection();
                await InitiateMomoPay();
            }
            catch (Exception ex)
            {
                throw;
            }
             
        }
         
        public async Task InitiateMomoPay()
        {
            try
            {
                UserDialogs.Instance.ShowLoading("initiating payment", MaskType.Black);
                await Task.Delay(2000);
                var amount = Utils.ConvertGhsToPesewas(Payment.TotalAmt);
                Random rnd = new Random();
                // The request carries the converted amount, the page's reference, the mobile_money
                // channel only and a callback on the app's own API.
                payStackMomoRequestModel = new InitiateMomoPayModel()
                {
                    amount = amount,
                    currency = "GHS",
                    reference = TransRef,
                    email = !string.IsNullOrEmpty( App.CurrentUser.Email) ? App.CurrentUser.Email : rnd.Next(10000000, 99999999)+"@customer.com",
                    channels = new List<string>{ "mobile_money" },
                    callback_url = App.ApiUrl + "Payments/MoMoPaymentCompleted"
                };
                var requestResult = await PayStackMomoHelper.InitiateTransaction(payStackMomoRequestModel);
                UserDialogs.Instance.HideLoading();

                // Only a non-null result with a non-empty authorization URL moves on; every other
                // outcome falls through to the generic failure alert.
                if (requestResult != null)
                {
                    if (!string.IsNullOrEmpty(requestResult.data.authorization_url))
                    {
                        webView.Source = requestResult.data.authorization_url;
                        // WaitForTransaction is async void and not awaited, so this method returns
                        // while polling continues in the background.
                        WaitForTransaction();
                        return;
                    }
                }
                await DisplayAlert("Error", "Operation failed, please check your internet connection and try again", "OK");

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
                return;
            }
        }

        public async Task ProcessStaffPdfPurchase()
        {
            try
            {
                // Both score and purchase are required; if either is missing, nothing is posted
                // and no download page opens.
                if (score != null && purchase != null)
                {
                    // This path downloads only the staff-notation file, unlike the other-formats
                    // path, which passes the caller's whole file list.
                    List<string> files = new List<string>
                    {
                        score.Staff
                    };
                    purchase.NetworkId = NetworkId;
                    purchase.MomoNumber = DebitPhoneNumber;
                    purchase.PayBy = "MOMO";

                    // The flags mark a staff-only purchase with no solfa, lyrics or human-audio
                    // download; compare the call in ProcessOtherFormatsPurchase.
                    await Utils.PostPurchaseToBackEnd(purchase, score, true, false, false, false);
                    //download staffnotation

                    await Navigation.PushModalAsync(new DownloadFiles(files,score,purchase ));

                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// The checks run in order: new subscription, then score (other formats or staff PDF), then
        /// renewal. The upgrade check is a separate if, so it is reached only when neither
        /// subscription nor score matched, and it also runs after a renewal if both flags are set.
        /// </summary>
        public async void OfferValue()
        {
            try
            {
                if (_subscribtion != null)
                {
                    _subscribtion.MomoNumber = DebitPhoneNumber;
                    _subscribtion.NetworkId = NetworkId;
                    await UpdateSubscription();
                    return;
                }
                else if (score != null)
                {
                    if (_buyingOtherFormats)
                    {
                        await ProcessOtherFormatsPurchase();
                    }
                    else
                    {
                        await ProcessStaffPdfPurchase();
                    }
                    return;
                }
                else if (IsRenewal && RenewalModel != null)
                {
                    await RenewSubscription();
                }
                if (IsUpGrade && UpgradeModel != null)
                {
                    await UpgradeSubscription();
                }


            }
            catch (Exception ex)
            {
                // Handlers that rethrow end up here, so the loading overlay they may have left
                // open is hidden before the message is shown.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Counts completed polls; WaitForTransaction resets it to zero on entry.
        /// </summary>
        public int ResponsAttempts { get; set; }
        public async void WaitForTransaction()
        {
            // loop for 200 times if transaction is not completed
            ResponsAttempts = 0;


            try
            {
                while (true)
                {
                    // 200 polls at five seconds each allow about 1000 seconds, roughly 16.7
                    // minutes, plus request time, before the timeout alert ends the loop.
                    if (ResponsAttempts >= 200)
                    {
                        await DisplayAlert("Timeout", "Transaction timeout", "OK");
                        return;
                    }
                    await Task.Delay(5000);

                    // A null result, an error result or a status other than success counts as one
                    // attempt, and polling continues.
                    var requestResult = await Utils.GetMomoTransactionDetails(TransRef);
                    if (requestResult != null)
                    {
                        if (!requestResult.Error && requestResult.data.status == "success")
                        {
                            // The debited number is rebuilt by joining the authorization's bin and
                            // last4, and the network id is mapped from its brand code.
                            DebitPhoneNumber = requestResult.data.authorization.bin + requestResult.data.authorization.last4;
                            NetworkId = Utils.GetNetworkIdFromCode(requestResult.data.authorization.brand);
                            // OfferValue is not awaited; breaking here stops polling at once,
                            // whatever the handler later does.
                            OfferValue();
                            break;
                        }
                    }
                    ResponsAttempts += 1;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        private async Task ProcessOtherFormatsPurchase()
        {
            try
            {
                //get file format
                var downloadSolfa = fileList.Any(x => x.ToString() == score.Solfa);
                var downloadLyrics = false;
                if (score.Lyrics != null)
                {
                    downloadLyrics = fileList.Any(x => x.ToString() == score.Lyrics.ToString());
                }
                var downloadHumanAudio = fileList.Any(x => x.ToString() == score.HumanAudio);

                purchase.NetworkId = NetworkId;
                purchase.MomoNumber = DebitPhoneNumber;
                purchase.PayBy = "MOMO";


                // Staff is false here, and the three format flags tell the backend which formats
                // were bought.
                await Utils.PostPurchaseToBackEnd(purchase, score, false, downloadSolfa, downloadLyrics, downloadHumanAudio, false);
                await Navigation.PushModalAsync(new DownloadFiles(fileList,score,purchase));

            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task UpdateSubscription()
        {
            try
            {
                // The overlay shown here is hidden after the call returns; on an exception,
                // OfferValue's catch hides it.
                UserDialogs.Instance.ShowLoading("Updating subscription, please wait...", MaskType.Black);
                // Number and network come from _subscribtion, into which OfferValue copied the
                // values found by the poll.
                var update = await Utils.UpdateSubscription(new UpdateClientSubscriptionModel()
                {
                    AmountPaid = Payment.TotalAmt,
                    ClientId = App.CurrentUser.UserId,
                    CreatedDate = DateTime.Now,
                    DebitPhoneNumber = _subscribtion.MomoNumber,
                    Id = Guid.NewGuid(),
                    NetworkId = _subscribtion.NetworkId,
                    PaidBy = "MOMO",
                    SubscriptionTypeId = _subscribtion.SubscriberType,
                    TransReference = TransRef,
                    IsDollarPayment = false
                });
                await Task.Delay(2000);
                UserDialogs.Instance.HideLoading();
                if (update.Error)
                {
                    await DisplayAlert("Error", update.Message, "OK");
                    return;
                }
                else if (!update.Error)
                {
                    await DisplayAlert("Success", update.Message, "OK");
                    // The first cached SignUpModel row is treated as the signed-in user's record;
                    // if no row exists, the success alert still shows but no navigation happens.
                    var _user = _connection.Table<SignUpModel>().ToListAsync().Result.FirstOrDefault();
                    if (_user != null)
                    {
                        _user.SubscriberTypeId = _subscribtion.SubscriberType;
                        // Both the stored row and the in-memory user get the new subscriber type,
                        // so the app reflects it without reloading.
                        App.CurrentUser.SubscriberTypeId = _subscribtion.SubscriberType;
                        await _connection.UpdateAsync(_user);
                        await Navigation.PushModalAsync(new NavigationPage(new Views.BottomNav.BottomNavigationPage(0)));
                    }

                }

            }
            catch (Exception ex)
            {
                throw;
            }

        }


        /// <summary>
        /// Renews the current plan: the type comes from App.CurrentSubscriptionProfile, while the
        /// amount and month count come from RenewalModel. Unlike the other handlers, errors are
        /// shown here rather than rethrown.
        /// </summary>
        public async Task RenewSubscription()
        {

            try
            {

                var renewal = await Utils.RenewSubscription(new UpdateClientSubscriptionModel()
                {
                    AmountPaid = RenewalModel.AmountPaid,
                    ClientId = App.CurrentUser.UserId,
                    CreatedDate = DateTime.Now,
                    DebitPhoneNumber = DebitPhoneNumber,
                    Id = Guid.NewGuid(),
                    NetworkId = NetworkId,
                    PaidBy = "MOMO",
                    SubscriptionTypeId = App.CurrentSubscriptionProfile.Id,
                    TransReference = TransRef,
                    NumberOfMonths = RenewalModel.NumberOfMonths,
                    IsDollarPayment = false
                });
                await Task.Delay(2000);
                // This method shows no overlay of its own; hiding here clears any overlay still
                // open from earlier steps.
                UserDialogs.Instance.HideLoading();

                if (renewal.Error)
                {
                    await DisplayAlert("Error", renewal.Message, "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Success!",renewal.Message, "OK");

                    await Navigation.PushModalAsync(new NavigationPage(new Views.BottomNav.BottomNavigationPage(0)));

                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
                     


        }

        /// <summary>
        /// Sends the upgrade to the selected package. On success it updates the cached user's type
        /// id and name and replaces App.CurrentUser with that row before showing success and
        /// returning to the main navigation.
        /// </summary>
        public async Task UpgradeSubscription()
        {


            try
            {
                UserDialogs.Instance.ShowLoading("Processing payment, please wait...", MaskType.Black);
                await Task.Delay(2000);
                var upgrade = await Utils.UpgradeSubscription(new UpdateClientSubscriptionModel()
                {
                    AmountPaid = UpgradeModel.AmountPaid,
                    ClientId = App.CurrentUser.UserId,
                    CreatedDate = DateTime.Now,
                    DebitPhoneNumber = DebitPhoneNumber,
                    Id = Guid.NewGuid(),
                    NetworkId = NetworkId,
                    PaidBy = "MOMO",
                    SubscriptionTypeId = UpgradeModel.SelectedPackageId,
                    TransReference = TransRef,
                    IsDollarPayment = false
                });
                await Task.Delay(2000);
                UserDialogs.Instance.HideLoading();

                if (upgrade.Error)
                {
                    await DisplayAlert("Error", upgrade.Message, "OK");
                    return;
                }
                else
                {
                    // If no cached row exists, the local update is skipped, but the success alert
                    // and navigation still run.
                    var _user = _connection.Table<SignUpModel>().ToListAsync().Result.FirstOrDefault();
                    if (_user != null)
                    {
                        _user.SubscriberTypeId = UpgradeModel.SelectedPackageId;
                        _user.SubscriberTypeName = Utils.GetSubsctiberTypeName(UpgradeModel.SelectedPackageId);
                        await _connection.UpdateAsync(_user);

                        await _connection.UpdateAsync(_user);
                        // App.CurrentUser is replaced by the updated row, so in-memory state
                        // matches what was stored.
                        App.CurrentUser = _user;
                    }

                    await DisplayAlert("Success!", upgrade.Message, "OK");

                    await Navigation.PushModalAsync(new NavigationPage(new Views.BottomNav.BottomNavigationPage(0)));

                }
            }
            catch (Exception ex)
            {
                // Rethrown to OfferValue's catch, which hides the overlay and shows the message.
                throw;
            }

        }
    }
}
