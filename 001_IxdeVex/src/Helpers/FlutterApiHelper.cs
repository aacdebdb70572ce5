/*
 * Calls the Flutterwave v3 REST API for card payments and turns its JSON replies into the model
 * classes. Each method builds its own HttpClient with a JSON Accept header and a bearer token from
 * App.FlutterWaveSecretKey. It then calls a path appended to App.FlutterWaveBaseUrl and
 * deserializes the body with Newtonsoft.Json. No state is shared between calls, and any exception
 * inside the request becomes a null result.
 */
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
            // This parse sits outside the try, so a null or non-numeric amount throws to the
            // caller instead of returning null. Below 1, for example "0.5", the model's own amount
            // is overwritten with "1.0" before it is sent, and the caller sees that change.
            if (decimal.Parse(model.amount) < 1)
            {
                model.amount = "1.0";
            }
            try
            {
                using (HttpClient flutterwaveClient = new HttpClient())
                {
                    // A freshly constructed client has no BaseAddress, so this block runs on every
                    // call and the headers are always set.
                    if (flutterwaveClient.BaseAddress == null)
                    {
                        flutterwaveClient.DefaultRequestHeaders.Accept.Clear();
                        flutterwaveClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                        flutterwaveClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", App.FlutterWaveSecretKey);
                    }
                    var json = JsonConvert.SerializeObject(model);
                    var request = new StringContent(json, Encoding.UTF8, "application/json");
                    // The path is appended by plain concatenation, so the base URL must already
                    // end with a slash.
                    string url = App.FlutterWaveBaseUrl + "v3/payments?type=card";
                    HttpResponseMessage response = await flutterwaveClient.PostAsync(url, request);
                    // The body is read whatever the HTTP status code, so error replies are
                    // deserialized too; callers must check the status field.
                    var responsemessage = response.Content.ReadAsStringAsync().Result;
                    var paymentresponse = JsonConvert.DeserializeObject<InitialPaymentResponse>(responsemessage);
                    return paymentresponse;
                }
            }
            catch (Exception ex)
            {
                // Network, HTTP and JSON failures all end here, so callers must null-check the
                // result.
                return null;
            }
        }
        //PAYMENT VERIFICATION
        public static async Task<VerifyResponseModel> VerifyCardPayment(string transactionId)
        {
            try
            {
                using (HttpClient flutterwaveClient = new HttpClient())
                {
                    if (flutterwaveClient.BaseAddress == null)
                    {
                        flutterwaveClient.DefaultRequestHeaders.Accept.Clear();
                        flutterwaveClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                        flutterwaveClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", App.FlutterWaveSecretKey);

                    }
                    // The transaction id goes into the path unescaped, so it must already be
                    // URL-safe.
                    string url = App.FlutterWaveBaseUrl + "v3/transactions/" + transactionId + "/verify";
                    HttpResponseMessage response = await flutterwaveClient.GetAsync(url);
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
