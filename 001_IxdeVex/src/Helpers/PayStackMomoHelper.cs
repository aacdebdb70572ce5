/*
 * Wraps four calls to the Paystack REST API: two POSTs that start a transaction and submit an OTP
 * for a charge, and two GETs that read a charge and verify a transaction by its reference. Each
 * method builds its own HttpClient, sets a JSON Accept header and a bearer token from
 * App.PayStackSecretKey, appends a path to App.PayStackBaseUrl and deserializes the response body
 * with Newtonsoft.Json into its own result type. Any exception gives null instead, so callers must
 * check for null before reading the result. No state is kept between calls.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace IxdeVex
{
    public static class PayStackMomoHelper
    {
        public static async Task<InitializeTransactionResponse> InitiateTransaction(InitiateMomoPayModel model)
        {
            try
            {
                using (var payClient = new HttpClient())
                {
                    // A new HttpClient has no BaseAddress, so this block runs on every call and
                    // the headers are set fresh each time.
                    if (payClient.BaseAddress == null)
                    {
                        payClient.DefaultRequestHeaders.Accept.Clear();
                        payClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        // The secret key is sent as the bearer token, which is what authorizes
                        // each request to Paystack.
                        payClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", App.PayStackSecretKey);
                    }
                    // The JSON field names come from the model's property names as Newtonsoft maps
                    // them, so renaming a property changes what Paystack receives.
                    var payStackJson = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                    // App.PayStackBaseUrl must end with "/", because the path is joined by plain
                    // string concatenation.
                    var output = payClient.PostAsync(App.PayStackBaseUrl + "transaction/initialize", new StringContent(payStackJson, Encoding.UTF8, "application/json")).Result;

                    var res = await output.Content.ReadAsStringAsync();

                    // The HTTP status code is never checked, so an error reply is still
                    // deserialized and only the fields that match the type are filled.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<InitializeTransactionResponse>(res);
                }

            }
            catch (Exception)
            {
                // Network failures and malformed JSON both end here, so null cannot tell the
                // caller which step failed.
                return null;
            }
        }

        public static async Task<SendOtpResponseModel> SendOtp(OptRequestModel model)
        {
            try
            {
                using (var payClient = new HttpClient())
                {
                    if (payClient.BaseAddress == null)
                    {
                        payClient.DefaultRequestHeaders.Accept.Clear();
                        payClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        payClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", App.PayStackSecretKey);
                    }
                    var payStackJson = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                    var output = payClient.PostAsync(App.PayStackBaseUrl + "charge/submit_otp", new StringContent(payStackJson, Encoding.UTF8, "application/json")).Result;

                    var res = await output.Content.ReadAsStringAsync();

                    return Newtonsoft.Json.JsonConvert.DeserializeObject<SendOtpResponseModel>(res);

                }

            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<PayStackResponse> GetPayStackMomoResponse(string transactionReference)
        {
            try
            {
                using (var payClient = new HttpClient())
                {
                    if (payClient.BaseAddress == null)
                    {
                        payClient.DefaultRequestHeaders.Accept.Clear();
                        payClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        payClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", App.PayStackSecretKey);
                    }
                    // The reference is appended without escaping; a base of ".../" and reference
                    // "abc" gives ".../charge/abc".
                    string payStackUrl = App.PayStackBaseUrl + "charge/" + transactionReference;
                    var output = await payClient.GetAsync(payStackUrl);

                    var res = output.Content.ReadAsStringAsync().Result;

                    // Gives the charge's current state for this reference, which is how a caller
                    // learns what follows an OTP submission.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<PayStackResponse>(res);
                }

            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<VerifyPayStackMomo> VerifyPayStackMomoPay(string transactionReference)
        {
            try
            {
                using (var payClient = new HttpClient())
                {
                    if (payClient.BaseAddress == null)
                    {
                        payClient.DefaultRequestHeaders.Accept.Clear();
                        payClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        payClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", App.PayStackSecretKey);
                    }
                    // Same URL rule as above, but under "transaction/verify/" to confirm the final
                    // outcome of the transaction.
                    string payStackUrl = App.PayStackBaseUrl + "transaction/verify/" + transactionReference;
                    var output = await payClient.GetAsync(payStackUrl);

                    var res = output.Content.ReadAsStringAsync().Result;

                    return Newtonsoft.Json.JsonConvert.DeserializeObject<VerifyPayStackMomo>(res);
                }

            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
