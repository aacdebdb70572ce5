using Newtonsoft.Json;

namespace IxdeVex
{
    public class Metadata
    {
        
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

    public class VerifyPayStackMomo : ApiResponse
    {
        public bool status { get; set; }
        public string message { get; set; }
        public VerifyMomoData data { get; set; }
    }

    public class VerifyMomoSplit { }

}
