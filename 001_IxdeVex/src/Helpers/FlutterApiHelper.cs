using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace IxdeVex
{
    public static class FlutterApiHelper
    {
        //TRANSACTION INITIATION
        public static async Task<InitialPaymentResponse> InitiateTransaction(InitiateCardPaymentModel model)
        {
            if (decimal.Parse(model.amount) < 1)
            {
                model.amount = "1.0";
            }
            try
            {
                using (HttpClient paystackClient = new HttpClient())
                {
                    if (paystackClient.BaseAddress == null)
                    {
                        paystackClient.DefaultRequestHeaders.Accept.Clear();
                        paystackClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                        paystackClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", App.FlutterWaveSecretKey);
                    }
                    var json = JsonConvert.SerializeObject(model);
                    var request = new StringContent(json, Encoding.UTF8, "application/json");
                    string url = App.FlutterWaveBaseUrl + "v3/payments?type=card";
                    HttpResponseMessage response = await paystackClient.PostAsync(url, request);
                    var responsemessage = response.Content.ReadAsStringAsync().Result;
                    var paymentresponse = JsonConvert.DeserializeObject<InitialPaymentResponse>(responsemessage);
                    return paymentresponse;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        //PAYMENT VERIFICATION
        public static async Task<VerifyResponseModel> VerifyCardPayment(string transactionId)
        {
            try
            {
                using (HttpClient paystackClient = new HttpClient())
                {
                    if (paystackClient.BaseAddress == null)
                    {
                        paystackClient.DefaultRequestHeaders.Accept.Clear();
                        paystackClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                        paystackClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", App.FlutterWaveSecretKey);

                    }
                    string url = App.FlutterWaveBaseUrl + "v3/transactions/" + transactionId + "/verify";
                    HttpResponseMessage response = await paystackClient.GetAsync(url);
                    var responsemessage = response.Content.ReadAsStringAsync().Result;
                    var paymentresponse = JsonConvert.DeserializeObject<VerifyResponseModel>(responsemessage);
                    return paymentresponse;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

    }
}
