/*
 * Request shapes for reporting collected payments: a merchant code with a list of payment records,
 * and a standalone record that carries its own merchant code instead of relying on the wrapper.
 * Each record holds payment and payer references, receipt, date, amount and revenue.
 */
using System;
using System.Collections.Generic;


namespace Zaldetor.Core.Entity
{
    public class PaymentNotificationRequestDl
    {
        public PaymentNotificationRequestDl()
        {
        }
        public string MerchantCode { get; set; }
        /// <summary>
        /// Payments is null until assigned, since the constructor does not create the list.
        /// </summary>
        public List<CollectionReportDto> Payments { get; set; }
    }

    public class CollectionReportDto
    {
        public CollectionReportDto()
        {
        }
        public string PaymentRefNumber { get; set; }
        /// <summary>
        /// PaymentDate is a non-nullable DateTime, so an unset record reads DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime PaymentDate { get; set; }
        public string PayerReferenceNumber { get; set; }
        public string AsstReferenceNumber { get; set; }
        public string PayerName { get; set; }
        public string PayerId { get; set; }
        public string ReceiptNo { get; set; }
        public decimal Amount { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
    }

    public class CollectionReportDtoToCmbs
    {
        public CollectionReportDtoToCmbs()
        {
        }
        public string PaymentRefNumber { get; set; }
        public DateTime PaymentDate { get; set; }
        public string PayerReferenceNumber { get; set; }
        public string AsstReferenceNumber { get; set; }
        public string PayerName { get; set; }
        public string PayerId { get; set; }
        public string ReceiptNo { get; set; }
        public decimal Amount { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
        public string MerchantCode { get; set; }
    }
}
