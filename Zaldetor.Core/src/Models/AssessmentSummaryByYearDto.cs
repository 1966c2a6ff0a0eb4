/*
 * Summarises one payer's assessment for a tax year with counts, a percentage string and totals.
 */
namespace Zaldetor.Core.Models
{
    public class AssessmentSummaryByYearDto
    {
        public int RecordCount { get; set; }
        public string Percentage { get; set; }
        public string MinCode { get; set; }
        public string TaxYear { get; set; }
        public string AgentUtin { get; set; }
        public string AgentName { get; set; }
        /// <summary>
        /// UnpaidLiabilities and AssessAmount are double, while OutStandingLiabilities, AmountPaid
        /// and TotalLiabilities are decimal, so mixing them in arithmetic needs an explicit cast.
        /// </summary>
        public double UnpaidLiabilities { get; set; }
        public decimal OutStandingLiabilities { get; set; }
        public string PresentAddress { get; set; }
        public double AssessAmount { get; set; }
        public decimal AmountPaid { get; set; }
        public string MinName { get; set; }
        public decimal TotalLiabilities { get; set; }

    }
}
