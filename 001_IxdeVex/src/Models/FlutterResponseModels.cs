/*
 * Data classes that Newtonsoft.Json maps to and from Flutterwave card-payment JSON. Property names
 * are lower-case and underscored to match the wire field names directly. InitiateCardPaymentModel
 * is serialized as the request body, while InitialPaymentResponse and VerifyResponseModel are
 * filled from the replies.
 */
namespace IxdeVex
{
    #region FlutterCard Initiate Payment

    public class InitialPaymentResponse
    {
        public string status { get; set; }
        public string message { get; set; }
        public FlutterData data { get; set; }
    }

    public class FlutterData
    {
        /// <summary>
        /// Only this field of the reply's data object is kept; other incoming fields are dropped
        /// during deserialization.
        /// </summary>
        public string link { get; set; }
    }

    public class InitiateCardPaymentModel
    {
        public string tx_ref { get; set; }
        /// <summary>
        /// Kept as text but parsed as a decimal by FlutterApiHelper before sending, so it must hold
        /// a number.
        /// </summary>
        public string amount { get; set; }
        public string currency { get; set; }
        public string payment_options { get; set; }
        public string redirect_url { get; set; }
        public FlutterCustomer customer { get; set; }
        public Customizations customizations { get; set; }
    }

    public class Customizations
    {
        public string title { get; set; }
        public string description { get; set; }
        public string logo { get; set; }
    }

    #endregion

    #region Verify Transaction



    public class VerifyResponseModel : ApiResponse
    {
        /// <summary>
        /// Describes the API call itself, while data.status reports the transaction's own state.
        /// </summary>
        public string status { get; set; }
        public string message { get; set; }
        public VerifyData data { get; set; }
    }


    public class VerifyData
    {
        public string status { get; set; }
        public FlutterCustomer customer { get; set; }
        public VerifyCard card { get; set; }
    }

    public class VerifyCard
    {
        public string first_6digits { get; set; }
        public string last_4digits { get; set; }
        public string type { get; set; }
        public string expiry { get; set; }
    }

    public class VerifyMeta
    {
        public string consumer_id { get; set; }
        public string consumer_mac { get; set; }

    }
    #endregion

}
