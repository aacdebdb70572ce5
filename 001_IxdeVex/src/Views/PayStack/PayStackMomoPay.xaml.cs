/*
 * Hosts a Paystack inline mobile-money checkout in a hybrid web view, then records a paid purchase
 * and opens its downloads. The constructor clears the shared App payment flag and reference, and
 * InitPage builds the checkout JSON around a fresh GUID reference for the web view. On success the
 * handler sets the flag and, for TypeId 1, ProcessStaffPdfPurchase fetches the transaction by that
 * same reference, derives the network and debit number, and posts the purchase using score and
 * purchase data staged on App. Closing the checkout pops this modal page.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PCLStorage;
using Plugin.PaystackInline.Forms.Plugin;
using System.Net.Http;

namespace IxdeVex.Views.PayStack
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayStackMomoPay : ContentPage
    {
        /// <summary>
        /// Amt sets the charge amount and TypeId decides what runs after a successful payment.
        /// </summary>
        public InitMomoPayRequestModel PayModel { get; set; }
        public PayStackResponse MomoPayResponse { get; set; }
        /// <summary>
        /// Network code taken from the payer's bank: 1 for MTN, 2 for Vodafone, 3 for anything
        /// else.
        /// </summary>
        public int NetworkId { get; set; }
        public string DebitPhoneNumber { get; set; }
        public PayStackMomoPay(InitMomoPayRequestModel model)
        {
            try
            {
                InitializeComponent();
                PayModel = model;
                // Reset before InitPage so a flag or reference left from an earlier attempt does
                // not carry into this one.
                App.MomoPaymentSuccessful = false;
                App.TempTransactionReference = null;
                InitPage();
            }
            catch (Exception) { }
        }

        private void InitPage()
        {
            try
            {
                dynamic customFields = new JArray();
                dynamic paymentChannels = new JArray();

                paymentChannels.Add("mobile_money");
                dynamic customField1 = new JObject();
                customField1.display_name = "Mobile Number";
                customField1.variable_name = "mobile_number";
                customField1.value = "";

                customFields.Add(customField1);
                dynamic customField2 = new JObject();
                customField2.display_name = "Job Title";
                customField2.variable_name = "job_title";
                customField2.value = "";

                customFields.Add(customField2);
                App.TempTransactionReference = Guid.NewGuid().ToString(); //generate for one time use for any attempt

                dynamic CustomMetadata = new JObject();
               
                CustomMetadata.custom_fields = customFields;
                Random rand = new Random();
                // Without a user email, a generated address of eight random digits is used, so the
                // checkout data always carries an email.
                string email = !string.IsNullOrEmpty(App.CurrentUser.Email) ? App.CurrentUser.Email : rand.Next(10000000, 99999999).ToString() + "@customer.com";
                dynamic PayStackMetadata = new JObject();
                PayStackMetadata.key = App.PayStackPublicKey;
                PayStackMetadata.email = email;
                var amount = Utils.ConvertGhsToPesewas(PayModel.Amt);
                PayStackMetadata.amount = amount;
                PayStackMetadata.currency = "GHS";
                PayStackMetadata.channels = paymentChannels;
                PayStackMetadata.label = "ElnoVik";
                // The reference sent to Paystack is the one later used to look up the transaction,
                // so the two must stay identical.
                PayStackMetadata.@ref = App.TempTransactionReference;
                PayStackMetadata.metadata = CustomMetadata;

                // This JSON string is the web view's whole input; the @ref member serializes as
                // the key "ref".
                hybridWebView.Data = JsonConvert.SerializeObject(PayStackMetadata);
            }
            catch (Exception) { }
        }

        #region Events
        private void HybridWebView_PaymentClosed(object sender, string e)
        {
            Navigation.PopModalAsync();
        }
        public async void ProcessStaffPdfPurchase()
        {
            try
            {
                MomoPayResponse = await Utils.GetPayStackMomoResponse(App.TempTransactionReference);
                // A bank of "MTN" lowers to "mtn" and gives 1; "Vod" gives 2; a null bank makes ?.
                // yield null, so it falls through to 3.
                if (MomoPayResponse.data.authorization.bank?.ToLower() == "mtn")
                {
                    NetworkId = 1;
                }
                else if (MomoPayResponse.data.authorization.bank?.ToLower() == "vodafone" || MomoPayResponse.data.authorization.bank?.ToLower() == "vod")
                {
                    NetworkId = 2;
                }
                else
                {
                    NetworkId = 3;
                }
                // Plain string concatenation: bin "024" and last4 "5678" give "0245678".
                DebitPhoneNumber = MomoPayResponse.data.authorization.bin + MomoPayResponse.data.authorization.last4;
             
                // These values are read from App and are not set on this page.
                var paymentOrder = App.MomoPayTempPaymentOrder;
                var purchase = App.MomoPayTempPurchaseModel;
                var files = App.MomoPayTempfileList;
                bool BuyingOtherFormats = App.MomoPayTempBuyingOtherFormats;
                var score = App.MomoPayTempScore;

               
                // Checked again here because this method is public and can run without the success
                // handler having set the flag.
                if (!App.MomoPaymentSuccessful)
                {
                    await DisplayAlert("Error", "Operation failed. Please try again later", "OK");
                    return;
                }
               
                // If score or purchase is null, nothing is posted and the method returns without
                // any message.
                if (score != null && purchase != null)
                {
                    var listfiles = new List<string>() { score.Staff };

                    purchase.NetworkId = NetworkId;
                    purchase.MomoNumber = DebitPhoneNumber;

                    purchase.PayBy = "MOMO";



                    // NetworkId, MomoNumber and PayBy are set first so the posted purchase carries
                    // them, and the download page opens only after the post completes.
                    await Utils.PostPurchaseToBackEnd(purchase, score, true, false, false, false, false, null);



                    await Navigation.PushModalAsync(new DownloadFiles(listfiles, score, purchase));
                   
                }
                return;
            }
            catch (Exception)
            {
                await DisplayAlert("Error", "Operation failed. Please try again later", "OK");
                return;
            }

        }
        protected override void OnAppearing()
        {
        }

        protected override void OnDisappearing()
        {
        }
        private void hybridWebView_PaymentSuccessful(object sender, string e)
        {
            try
            {
                App.MomoPaymentSuccessful = true;
                App.MomoPayType = PayModel.TypeId;

                // Only TypeId 1 leads to processing; other types just record the success flag and
                // type on App.
                if (PayModel.TypeId == 1)
                {
                    ProcessStaffPdfPurchase();
                }

            }
            catch (Exception) { }
        }
        #endregion
    }
}
