/*
 * Reports progress for one payer and tax year: required and assessed counts, a status code, and
 * optional RecordCount and Decider values.
 */
namespace Zaldetor.Core.Models
{
    public class AssessmentInProgressDl
    {
        public int RequiredMdaNos { get; set; }
        public int AssessedMdaNos { get; set; }
        public int AssessedStatus { get; set; }
        public string TaxYear { get; set; }
        public string PayerUtin { get; set; }
        /// <summary>
        /// RecordCount and Decider are nullable, so null means no value was set, which is apart
        /// from 0.
        /// </summary>
        public long? RecordCount { get; set; }
        public int? Decider { get; set; }
    }
}
