/*
 * Describes one client purchase; Date and CreditAmt are kept as strings beside the decimal Credit.
 */
using System;

namespace IxdeVex
{
    public class ClientPurchasesModel
    {
        public Guid SaleId { get; set; }
        public string PurchaseBy { get; set; }
        public string Date { get; set; }
        public decimal Credit { get; set; }
        public string Title { get; set; }
        public string CreditAmt { get; set; }
    }
}
