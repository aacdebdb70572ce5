/*
 * Holds process-wide static state that every page reads and writes: the server and payment-gateway
 * base addresses, the signed-in user, subscription and search results, and temporary purchase and
 * PIN values that must outlive a single page. The constructor loads the XAML, registers the
 * component licence, and shows the start page. The lifecycle hooks are empty, and IsConnected
 * gives pages a single network check to call before any request.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.Licensing;
using Xamarin.Forms.Internals;

namespace IxdeVex
{
    public partial class App : Application
    {
        /// <summary>
        /// Base address of the app's own API; InitiateTranscription appends its endpoint path to
        /// this string and also uses it as the HttpClient BaseAddress.
        /// </summary>
        public static string ApiUrl = "https://www.elnovik.example/";
        public static string PayStackBaseUrl = "https://api.paystack.co/";
        public static string FlutterWaveBaseUrl = "https://api.flutterwave.com/";
        public const string CancelName = "Cancel";
        public const string OkName = "Ok";
        public const string AppName = "ElnoVik";
        /// <summary>
        /// InitiateTranscription reads CurrentUser.UserId for the upload's ClientId field, so this
        /// must be assigned before an upload; a null here throws inside that method's try and shows
        /// up only as an error alert.
        /// </summary>
        public static SignUpModel CurrentUser { get; set; }
        public static bool? IsGhanaUser { get; set; }
        public static List<ScoreModel> AdvancedSearchResults { get; set; }
        public static NameValuePair CurrentSubscriptionProfile { get; set; }
        public static decimal ScoreUSDPrice { get; set; }
        public static bool HasSubscriptionExpired { get; set; }
        public static List<SubscribtionTypeModel> SubscriptionTypes { get; set; }
        public static bool HasPendingPurchases { get; set; }
        public static bool HasGroups { get; set; }
        public static bool ExpiryPromptAnswered { get; set; }
        /// <summary>
        /// This is the only flag given a starting value of true; the other bools start false and
        /// the reference-type properties start null.
        /// </summary>
        public static bool ShowHomePageLoader { get; set; } = true;
        public static NameValuePair TempSelectedStyle { get; set; }
        public static ShopRequestModel ClientShopRequest { get; set; }
        public static string TempPINCode { get; set; }
        /// <summary>
        /// Six-digit values stored as int, so a PIN string has to be parsed to a number before it
        /// is compared with this list.
        /// </summary>
        public static readonly List<int> ForbiddenPins = new List<int> { 123456, 654321, 111111, 222222, 333333, 444444, 555555, 666666, 777777, 888888, 999999 };

        public static string PaystackAccessCode { get; set; }
        public static string PayStackPublicKey { get; set; }
        public static string PayStackSecretKey { get; set; }
        public static string FlutterWaveSecretKey { get; set; }

        public static string SMSBaseUrl { get; set; }
        public static string SMSApi { get; set; }
        public static string SMSHeader { get; set; }

        /// <summary>
        /// These properties are static, so their values survive navigation between pages; nothing
        /// in this class resets them, so each one keeps whatever was last assigned.
        /// </summary>
        public static string TempTransactionReference { get; set; }
        public static bool MomoPaymentSuccessful { get; set; }
        public static int MomoPayType { get; set; }
        public static PaymentOrder MomoPayTempPaymentOrder { get; set; }
        public static PurchaseModel MomoPayTempPurchaseModel { get; set; }
        public static List<string> MomoPayTempfileList { get; set; }
        public static bool MomoPayTempBuyingOtherFormats { get; set; }
        public static ScoreModel MomoPayTempScore { get; set; }

        public static bool IsAuthenticated { get; set; }

        /// <summary>
        /// Sent unchanged as the parameter of a Basic Authorization header, so it must already be
        /// the encoded credential string.
        /// </summary>
        public static string AuthHash { get; set; }

        public static string StripePublicKey { get; set; }
        public App()
        {
            InitializeComponent();
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            MainPage = new StartTempPage();
        }
        /// <summary>
        /// The start, sleep and resume hooks do no work, and their catch blocks discard any
        /// exception.
        /// </summary>
        protected override void OnStart()
        {
            try
            {
                // Handle when your app starts
            }
            catch (Exception e)
            {
            }
            
        }

        protected override void OnSleep()
        {
            try
            {
                // Handle when your app sleeps
            }
            catch (Exception e)
            {
            }
        }

        protected override void OnResume()
        {
            try
            {
                // Handle when your app resumes

            }
            catch (Exception e)
            {
            }

        }

        /// <summary>
        /// Returns true only for NetworkAccess.Internet; Local, ConstrainedInternet, None and
        /// Unknown all give false.
        /// </summary>
        public static bool IsConnected()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
    }
}
