/*
 * Holds one collection report row: payment reference, assessment number, payer, and an optional
 * amount where null differs from 0.
 */
namespace Zaldetor.Core.Models
{
    public class CollectionReportDl
    {
        public string PaymentRefNumber { get; set; }
        public string AssessmentNo { get; set; }
        public decimal? Amount { get; set; }
        public string PayerUtin { get; set; }
        public string PayerName { get; set; }
    }
}
