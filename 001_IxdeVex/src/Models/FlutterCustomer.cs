/*
 * Carries email, phone number and name as plain settable strings, with no validation.
 */
namespace IxdeVex
{
    public class FlutterCustomer
    {
        public string email { get; set; }
        public string phonenumber { get; set; }
        public string name { get; set; }
    }
}
