/*
 * Carries the payment reference, merchant code, assessment number and PayerUtin for one update
 * request.
 */
namespace Zaldetor.Core.Models
{
    public class UpdateCollectionReportRequestDto
    {
        public string PaymentRefNumber { get; set; }
        public string MerchantCode { get; set; }
        public string AssessmentNo { get; set; }
        public string PayerUtin { get; set; }
    }
}
