/*
 * SQLite table row describing one score record: its score and file references, title and format,
 * price, discount and amount paid, how it was paid with card or phone details, transaction
 * reference, and genre number.
 */
using SQLite;

namespace IxdeVex
{
    public class ScoreBookItem
    {
        /// <summary>
        /// SQLite assigns this row key on insert; it is separate from the string ScoreId.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string ScoreId { get; set; }
        public string ResourceServerReference { get; set; }
        public string EncryptedFileName { get; set; }
        public string Title { get; set; }
        public string Format { get; set; }
        /// <summary>
        /// Price, Discount and AmountPaid are decimals, so money amounts are stored without
        /// floating-point rounding.
        /// </summary>
        public decimal Price { get; set; }
        public decimal Discount { get; set; }
        public decimal AmountPaid { get; set; }
        public string PaidBy { get; set; }
        public string DebitPhoneNumber { get; set; }
        public string CardType { get; set; }
        public string CardName { get; set; }
        public string CCV { get; set; }
        public string Expiry { get; set; }
        public string CardNumber { get; set; }
        /// <summary>
        /// Dates are kept as plain strings, so SQLite does no date handling on them.
        /// </summary>
        public string CreatedDate { get; set; }
        public string CardExpiryDate { get; set; }
        public string TransReference { get; set; }
        public int GenreId { get; set; }
    }
}
