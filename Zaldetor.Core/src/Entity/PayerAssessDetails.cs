/*
 * Holds one payer assessment row: agent, revenue, location, tax year, amounts and approval,
 * reversal and upload flags, plus the result fields inherited from BaseClass. Nearly every field
 * is a nullable value or a string, so an unset field stays null rather than zero.
 */
using System;

namespace Zaldetor.Core.Entity
{
     
    public class PayerAssessDetails : Zaldetor.Core.Common.BaseClass
    {
        public PayerAssessDetails()
        {
        }
        /// <summary>
        /// PayerAssDetailId, AssReposId, RevenueId and CreatedById are separate from the nullable
        /// PayerAssDetailID, AssReposID, RevenueID and CreatedByID below; setting one spelling
        /// leaves the other at its default.
        /// </summary>
        public int PayerAssDetailId { get; set; }
        public int AssReposId { get; set; }
        public int RevenueId { get; set; }
        public int CreatedById { get; set; }
        /// <summary>
        /// MinId is a long while MinID is an int?, so the two differ in both range and nullability.
        /// </summary>
        public long MinId { get; set; }
        public long? PayerAssDetailID { get; set; }
        public long? AgentID { get; set; }
        public string AgentUTIN { get; set; }
        public long? AssReposID { get; set; }
        public int? RevenueID { get; set; }
        public string RevenueName { get; set; }
        public string RevNameInterpretation { get; set; }
        public string Alias { get; set; }
        public string LocationName { get; set; }
        public long? RevdespID { get; set; }
        public string RevenueRefNo { get; set; }
        public int? AssessmentCount { get; set; }
        public string RevLocAddress { get; set; }
        /// <summary>
        /// Amount, UnpaidLiabilities, Total_Liabilities, AmountPaid and OutStandingLiabilities are
        /// each stored as given; none is computed from the others.
        /// </summary>
        public decimal? Amount { get; set; }
        public decimal? UnpaidLiabilities { get; set; }
        public decimal? Total_Liabilities { get; set; }
        public decimal? AmountPaid { get; set; }
        public decimal? OutStandingLiabilities { get; set; }
        /// <summary>
        /// Each bool? flag has three states, so null must be handled apart from false.
        /// </summary>
        public bool? IsApproved { get; set; }
        public int? MaxApprovedCount { get; set; }
        public int? ApprovalCount { get; set; }
        public string Createdby { get; set; }
        public string DisapproveComment { get; set; }
        public string ReversalDisapprovedComment { get; set; }
        public int? CreatedByID { get; set; }
        public string LastModifiedBy { get; set; }
        public DateTime? DateLastmodified { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool? IsDeleted { get; set; }
        public int? MinID { get; set; }
        public long? TaxYearID { get; set; }
        public string TaxYear { get; set; }
        public bool? HarmRequest { get; set; }
        public bool? MDAApproval { get; set; }
        public bool? IsReversed { get; set; }
        public bool? UploadStatus { get; set; }
        public bool? ReversalUploadStatus { get; set; }
        public bool? IsNonAnnual { get; set; }
        public string AgentName { get; set; }
        public string Salutation { get; set; }
        public string PhoneNO { get; set; }
        public string Email { get; set; }
        public bool? IsNewRecord { get; set; }
        public long? RevPayerID { get; set; }
        public bool? IsRenewal { get; set; }
        public bool? IsFresh { get; set; }
        public bool? ReversalRequest { get; set; }
        public string OverRideRevenueRefNo { get; set; }
        public long? SignatureSettings { get; set; }
        public DateTime? AmountPaidLastmodifiedDate { get; set; }
        public string FinalUTIN { get; set; }
    }
}
