/*
 * Describes one payment with its receipt, revenue, payer and merchant, and how much of its amount
 * is used and remaining.
 */
using System;

namespace Zaldetor.Core.Entity
{
    public class PaymentNormDto
    {
        public PaymentNormDto()
        {
        }
        public long PaymentId { get; set; }
        public string PaymentReferenceNumber { get; set; }
        public DateTime PaymentDate { get; set; }
        public string ReceiptNo { get; set; }
        public decimal Amount { get; set; }
        public decimal AmountUsed { get; set; }
        /// <summary>
        /// AmountRemaining is set directly and is not computed from Amount minus AmountUsed.
        /// </summary>
        public decimal AmountRemaining { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
        public string ReferenceNumber { get; set; }
        public string Utin { get; set; }
        public string Name { get; set; }
        public int MerchantId { get; set; }
    }
}
