/*
 * Holds one approval record as plain settable properties and inherits whatever BaseClass adds. No
 * member has logic, so each value is only what a caller assigns. Unset ints and longs read 0,
 * strings read null, bools read false and DateTime fields read DateTime.MinValue.
 */
using Zaldetor.Core.Common;
using System;

namespace Zaldetor.Core.Entity
{
    public class ApprovalDetail : BaseClass
    {
        public int ApprovalDetailsId { get; set; }
        public int UserId { get; set; }
        public int RevdespId { get; set; }
        public int RevLocId { get; set; }
        public string CreatedBy { get; set; }
        public string RecordStatus { get; set; }
        /// <summary>
        /// Coments and Comments below are separate string properties, so setting one leaves the
        /// other null.
        /// </summary>
        public string Coments { get; set; }
        public string AgentUtin { get; set; }
        public long AgentId { get; set; }
        public int MinId { get; set; }
        public string MinCode { get; set; }
        public int InstitutionCode { get; set; }
        public DateTime DateApproved { get; set; }
        public bool IsDeleted { get; set; }
        public bool ApprovalStatus { get; set; }
        public int CreatedById { get; set; }
        public string AssReposRefNo { get; set; }
        public string DisapproveComment { get; set; }
        public string RevenueRefNo { get; set; }
        public long ModuleId { get; set; }
        public long RecordApproveId { get; set; }
        public int ApprovalId { get; set; }
        public string ApprovalBy { get; set; }
        public int ApprovalCount { get; set; }
        public long AssReposId { get; set; }
        public long RecordEditedRevLocId { get; set; }
        public long AssessmentDetailId { get; set; }
        /// <summary>
        /// AssReposID is distinct from AssReposId above because C# names are case-sensitive; both
        /// are long and each keeps its own value.
        /// </summary>
        public long AssReposID { get; set; }
        public long TaxYearID { get; set; }
        public int AssessmentYear { get; set; }
        public string Comments { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool ItemStatus { get; set; }
        public long UserLevelID { get; set; }
        /// <summary>
        /// UserID and UserId above are two independent int properties for the same reason, so
        /// writing one does not change the other.
        /// </summary>
        public int UserID { get; set; }
        public int reversalTypeId { get; set; }
        public string reversalType { get; set; }

    }
}
