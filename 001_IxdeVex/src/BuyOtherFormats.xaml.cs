/*
 * Lets a user buy the extra formats of a score: solfa, lyrics and a human voice recording. The
 * constructor sets up the page, and for a score with PriceId 1 it hides the payment picker and
 * zeroes the price before calling InitPage. InitPage runs without being awaited, so the
 * constructor returns before format prices are fetched. InitPage prices each format as a
 * percentage of the score price and shows only the formats the score has. The continue handler
 * totals the checked formats and collects their files. It then either posts a free purchase and
 * opens the download page, or hands the order to the mobile money or card page.
 */
using Syncfusion.XForms.Buttons;

using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxdeVex.Views.CardPayment;

namespace IxdeVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyOtherFormats : ContentPage
    {
        /// <summary>
        /// Entries with Id 1, 2 and 3 give the percentage of the score price charged for solfa,
        /// lyrics and human voice.
        /// </summary>
        public List<NameValuePair> SellableFormats { get; set; }
        public ScoreModel score { get; set; }
        /// <summary>
        /// The three format prices are set in InitPage and summed in continueBtn_Clicked for each
        /// checked format.
        /// </summary>
        public decimal SolfaPrice { get; set; }
        public decimal LyricsPrice { get; set; }
        public decimal HumanVoicePrice { get; set; }
        public List<NameValuePair> PaymentMethods { get; set; }
        public string Ccy { get; set; }
        public BuyOtherFormats(ScoreModel _score)
        {
            InitializeComponent();

            this.score = _score;

            //Set to Free if the PriceId == 1
            if(this.score.PriceId == 1)
            {
                // No payment method is asked for on a free score, so the picker and its border are
                // hidden.
                PayByPicker.IsVisible = false;
                payByBorder.IsVisible = false;
                _score.PriceWithoutCcy = 0.00M;
                
            }

            scoreTitle.Text = _score.Title;

            this.Ccy = Utils.GetCurrencySymbol();            

            this.InitPage();
        }

        private async void InitPage()
        {
            this.SellableFormats = await Utils.GetSellableFormatPrices();

            // Users for whom IsGhanaUser is false are priced from App.ScoreUSDPrice instead of the
            // score's own price.
            if (!App.IsGhanaUser.Value)
            {
                score.PriceWithoutCcy = App.ScoreUSDPrice;
            }

            // The free check is repeated after the override, so a free score is not given the USD
            // price.
            if(score.PriceId == 1)
            {
                score.PriceWithoutCcy = 0.00M;
            }

            if (!String.IsNullOrEmpty(this.score.Solfa))
            {
                solfaFrame.IsVisible = true;
                // With a Value of 40 and a score price of 10.00, solfa costs 40 / 100 * 10.00 =
                // 4.00, shown as the currency symbol followed by "4.00".
                this.SolfaPrice = ((this.SellableFormats.FirstOrDefault(x => x.Id == 1).Value / 100) * score.PriceWithoutCcy);
                this.solfaPrice.Text = this.Ccy + this.SolfaPrice.ToString("N2");                
            }

            // Lyrics is tested for null only, while solfa and human audio are tested for null or
            // empty.
            if (this.score.Lyrics != null)
            {
                lyricsFrame.IsVisible = true;
                this.LyricsPrice = ((this.SellableFormats.FirstOrDefault(x => x.Id == 2).Value / 100) * score.PriceWithoutCcy);
                this.lyricsPrice.Text = this.Ccy + this.LyricsPrice.ToString("N2");
            }

            if (!String.IsNullOrEmpty(this.score.HumanAudio))
            {
                humanVoiceFrame.IsVisible = true;
                this.HumanVoicePrice = ((this.SellableFormats.FirstOrDefault(x => x.Id == 3).Value / 100) * score.PriceWithoutCcy);
                this.humanVoicePrice.Text = this.Ccy + this.HumanVoicePrice.ToString("N2");
            }

            this.PaymentMethods = Utils.GetPaymentMethods();
            PayByPicker.ItemsSource = PaymentMethods;
        }

        private async void continueBtn_Clicked(object sender, EventArgs e)
        {
            bool solfa_cond = false;
            bool lyrics_cond = false;
            bool hv_cond = false;
            decimal Amt = 0.00M;
            List<string> filesList = new List<string>();

            //Check for atleast one checkbox is checked
            if (solfaCkbx.IsChecked != null)
            {
                if (solfaCkbx.IsChecked == true)
                {
                    solfa_cond = true;
                    Amt += this.SolfaPrice;
                    filesList.Add(score.Solfa);
                }
            }

            if (lyricsCkbx.IsChecked != null)
            {
                if (lyricsCkbx.IsChecked == true)
                {
                    lyrics_cond = true;
                    Amt += this.LyricsPrice;
                    filesList.Add(score.Lyrics.ToString());
                }
            }

            if (voiceCkbx.IsChecked != null)
            {
                if (voiceCkbx.IsChecked == true)
                {
                    hv_cond = true;
                    Amt += this.HumanVoicePrice;
                    filesList.Add(score.HumanAudio);
                }
            }

            if (!solfa_cond && !lyrics_cond && !hv_cond)
            {
                await DisplayAlert("No selection", "Please select at least one format", "OK");
                return;
            }

            //check that a paying option has been selected
            if(PayByPicker.SelectedIndex == -1 && score.PriceId > 1)
            {
                await DisplayAlert("Payment method", "Please indicate payment method", "OK");
                return;
            }           

            var selectedOption = this.PayByPicker.SelectedItem as NameValuePair;


            // The discount is computed on the summed amount. For example, an amount of 7.00 with a
            // discount of 1.00 leaves 6.00 due.
            PurchaseModel purchase = new PurchaseModel()
            {
                ClientId = App.CurrentUser.UserId,
                Discount = score.PriceId == 1?0.00M:Utils.ComputeScoreDiscount(Amt, App.CurrentUser)
            };

            purchase.TotalAmtDue = Amt - purchase.Discount;

            PaymentOrder order = new PaymentOrder()
            {
                Narration = "Score Payment",
                TotalAmt = purchase.TotalAmtDue
            };

            //Save purchase and then a new screen for downloading
            if (this.score.PriceId == 1)
            {
#region -- Post purchase to Backend
                // The free purchase is posted with its own zero-priced model, separate from the
                // purchase built above.
                PurchaseModel purch = new PurchaseModel
                {
                    Price = 0.00M,
                    Discount = 0.00M,
                    TotalAmtDue = 0.00M,
                    ScoreId = score.ScoreId,
                    IsFree = true
                };

                // Each format flag is found by matching a collected file entry against the score's
                // field for that format.
                bool solfa = filesList.Any(x => x.ToString() == score.Solfa);

                var lyrics = false;
                if(score.Lyrics != null)
                {
                    lyrics = filesList.Any(x => x.ToString() == score.Lyrics.ToString());
                }

                var voice = filesList.Any(x => x.ToString() == score.HumanAudio);

                await Utils.PostPurchaseToBackEnd(purchase: purch, score: score, isStaff: false, isSolfa: solfa, isLyrics: lyrics, isHumanRecording: voice, isGift: false, beneficiaryId: null);
#endregion

                await Navigation.PushModalAsync(new DownloadFiles(filesList, score, purch));
            }
            else
            {
                //Momo payment
                if (selectedOption.Id == 1)
                {
                    await Navigation.PushModalAsync(new MomoPay(order, null, purchase, score, buyingOtherFormats: true, _fileList: filesList, isRenewal:false, renewalModel:null, isUpgrade:false, null));
                }
                else //Card Payment
                {                    
                    await Navigation.PushModalAsync(new AddCardPage(order, null, purchase, score, buyingOtherFormats: true, _fileList: filesList, false, null, false, null));
                }
            }
           
        }
    }
}
