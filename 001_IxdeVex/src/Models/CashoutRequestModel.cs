/*
 * Holds a cash-out request: client Guid, decimal amount and integer type.
 */
using System;

namespace IxdeVex
{
    public class CashoutRequestModel
    {
        public Guid ClientId { get; set; }
        public decimal Amount { get; set; }
        public int TypeId { get; set; }
    }
}
