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
        public string link { get; set; }
    }

    #endregion

    #region Verify Transaction



    public class VerifyResponseModel : ApiResponse
    {
        public string status { get; set; }
        public string message { get; set; }
        public VerifyData data { get; set; }
    }


    public class VerifyMeta
    {
        public string consumer_id { get; set; }
        public string consumer_mac { get; set; }

    }
    #endregion

}
