/*
 * Holds an assessment's amount, amount paid and balance; AssessmentBalance is stored, not computed
 * from the other two.
 */
namespace Zaldetor.Core.Entity
{
    public class PaymentStatus
    {
        public PaymentStatus()
        {
        }
        public string AssessmentRefNo { get; set; }
        public decimal AssessmentAmount { get; set; }
        public decimal AmountPaid { get; set; }
        public decimal AssessmentBalance { get; set; }
       
    }
}
