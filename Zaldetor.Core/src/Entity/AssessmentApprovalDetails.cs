/*
 * Holds one approval step on an assessment: the assessment and year references, the approver, a
 * comment, a status flag, and the user and level ids. Every property matches a same-named
 * ApprovalDetail property with the same type.
 */
using System;

namespace Zaldetor.Core.Entity
{
    public class AssessmentApprovalDetails
    {
        public long AssessmentDetailId { get; set; }
        public long AssReposID { get; set; }
        public string AssReposRefNo { get; set; }
        public long TaxYearID { get; set; }
        public int AssessmentYear { get; set; }
        public string Comments { get; set; }
        public string ApprovalBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool ItemStatus { get; set; }
        public long UserLevelID { get; set; }
        public int UserID { get; set; }
        public int MinId { get; set; }
    }
}
