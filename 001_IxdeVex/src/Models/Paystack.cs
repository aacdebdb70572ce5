/*
 * Plain data classes for payment request and response bodies, with lowercase property names that
 * match JSON keys so a JSON serializer can map them by name. The response types share one shape: a
 * boolean status, a message and a nested data object, with VerifyPayStackMomo and PayStackResponse
 * both using VerifyMomoData. The classes hold no logic and share no state; nesting alone links
 * them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxdeVex
{
    public class Metadata
    {
        
        /// <summary>
        /// Each entry is a display name, variable name and value triple; the array stays null until
        /// set or filled by deserialization.
        /// </summary>
        public Custom_Fields[] custom_fields { get; set; }
        public string referrer { get; set; }
    }

    public class Custom_Fields
    {
       
        public string display_name { get; set; }
        public string variable_name { get; set; }
        public string value { get; set; }
    }

    public class Split { }

    public class Plan_Object { }

    public class Subaccount { }

    public class OptRequestModel
    {
        public string otp { get; set; }
        public string reference { get; set; }
    }

    public class SendOtpResponseModel
    {
        public bool status { get; set; }
        public string message { get; set; }
        public OtpResponseData data { get; set; }
    }

    public class OtpMetadata
    {
        public OtpCustom_Fields[] custom_fields { get; set; }
    }

    public class OtpCustom_Fields
    {
        public string display_name { get; set; }
        public string variable_name { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// Same status, message and data shape as PayStackResponse, but also derives from ApiResponse.
    /// </summary>
    public class VerifyPayStackMomo : ApiResponse
    {
        public bool status { get; set; }
        public string message { get; set; }
        public VerifyMomoData data { get; set; }
    }

    public class VerifyMomoSplit { }

    public class VerifyMomoData
    {
        /// <summary>
        /// String status inside data, separate from the outer boolean status, so a response can set
        /// one without the other.
        /// </summary>
        public string status { get; set; }
        public VerifyMomoAuthorization authorization { get; set; }
    }

    public class VerifyMomoAuthorization
    {
        /// <summary>
        /// All four fields are strings, so values such as last4 keep any leading zeros.
        /// </summary>
        public string bin { get; set; }
        public string last4 { get; set; }
        public string brand { get; set; }
        public string bank { get; set; }
    }

    public class PayStackResponse
    {
        public bool status { get; set; }
        public string message { get; set; }
        public VerifyMomoData data { get; set; }
    }

    public class OtpResponseData { }

    public class InitiateMomoPayModel
    {
        /// <summary>
        /// Decimal keeps amounts such as 10.50 exact, with no binary floating-point rounding.
        /// </summary>
        public decimal amount { get; set; }
        public string currency { get; set; }
        public string reference { get; set; }
        public string email { get; set; }
        /// <summary>
        /// Null unless set, and Newtonsoft.Json writes it as null by default.
        /// </summary>
        public List<string> channels { get; set; }
        public string callback_url { get; set; }
    }

}
