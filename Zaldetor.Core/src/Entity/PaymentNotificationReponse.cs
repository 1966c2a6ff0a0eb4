/*
 * Payment notification responses: a merchant code with a status per payment, and a variant that
 * also carries the payer reference.
 */
using System.Collections.Generic;

namespace Zaldetor.Core.Entity
{
    public class PaymentNotificationReponse
    {
        public PaymentNotificationReponse()
        {
        }
        public string MerchantCode { get; set; }
        /// <summary>
        /// Payments is not initialized by the constructor, so it is null until assigned.
        /// </summary>
        public List<CollectionReportResponseDto> Payments { get; set; }
    }

    public class CollectionReportResponseDto
    {
        public CollectionReportResponseDto()
        {
        }
        public string PaymentRefNumber { get; set; }
        /// <summary>
        /// Status and StatusMessage are held per payment, so one batch can mix successes and
        /// failures.
        /// </summary>
        public bool Status { get; set; }
        public string StatusMessage { get; set; }
    }

    public class CMBSCollectionReportResponseDto
    {
        public CMBSCollectionReportResponseDto()
        {
        }
        public string PaymentReferenceNumber { get; set; }
        public string PaymentRefNumber { get; set; }
        public string PayerReferenceNumber { get; set; }
        public bool Status { get; set; }
        public string StatusMessage { get; set; }
    }
}
