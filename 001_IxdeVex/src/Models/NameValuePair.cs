/*
 * Plain property bag pairing a name and integer id with a decimal value, plus image, code, contact
 * and account-status fields.
 */
using System;

namespace IxdeVex
{
    public class NameValuePair
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public decimal Value { get; set; }
        public string Img { get; set; }
        /// <summary>
        /// Nullable, so a record without an expiry stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? Expiry { get; set; }
        public string Code { get; set; }
        public string Fname { get; set; }
        public string Lname { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public decimal ScoreUSDPrice { get; set; }
        public bool AccountSuspended { get; set; }
    }
}
