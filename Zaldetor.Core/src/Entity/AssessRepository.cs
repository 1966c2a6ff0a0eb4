/*
 * Describes one assessment record with payer contact details, revenue and tax-year references,
 * money totals, approval counters and mapping data, and inherits BaseClass. All members are
 * auto-properties with no logic. Nothing here enforces any relation among them, such as
 * ApprovalCount against MaxApprovedCount or Total against TotalAmount, so callers must keep them
 * consistent.
 */
using Zaldetor.Core.Common;
using System;

namespace Zaldetor.Core.Entity
{
    public class AssessRepository : BaseClass
    {
        public long AssReposId { get; set; }
        public int ModuleId { get; set; }
        public string AgentUtin { get; set; }
        public string RevLocAddress { get; set; }
        public int RevdespId { get; set; }
        public int RevenueId { get; set; }
        public int Year { get; set; }
        public int PreviousYear { get; set; }
        public string AssReposRefNo { get; set; }
        public string HarmRequest { get; set; }
        public string MinistryCode { get; set; }
        public string ReversalComment { get; set; }        
        public string RevenueRefNo { get; set; }
        public string AgentName { get; set; }
        public string Salutation { get; set; }
        public string PhoneNumber { get; set; }
        public string EmailAddress { get; set; }
        public int TaxYearId { get; set; }
        public string TaxYear { get; set; }
        public string Alias { get; set; }
        public decimal Total { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal UnpaidLiabilities { get; set; }
        /// <summary>
        /// TotalUpaidLiabilities is nullable, so it can tell a missing value (null) apart from
        /// zero. UnpaidLiabilities above simply reads 0 when unset.
        /// </summary>
        public decimal? TotalUpaidLiabilities { get; set; }
        public string AsstLocation { get; set; }
        public string Createdby { get; set; }
        public string MerchantCode { get; set; }
        public string ParentRefNo { get; set; }
        public DateTime DateCreated { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// MinId is long here, while RevdespId and RevenueId are int and ApprovalDetail.MinId is
        /// int, so moving values between these types may need a cast.
        /// </summary>
        public long MinId { get; set; }
        public string MinName { get; set; }
        public int InstitutionCode { get; set; }
        public bool IsApproved { get; set; }
        /// <summary>
        /// IsApproved is a stored flag and is not computed from ApprovalCount and MaxApprovedCount.
        /// </summary>
        public int MaxApprovedCount { get; set; }
        public int SignatureSettings { get; set; }
        public int ApprovalCount { get; set; }
        public int RevPayerId { get; set; }
        public int CreatedById { get; set; }
        public long AgentId { get; set; }
        public long ReversalTypeId { get; set; }
        public string ReversalType { get; set; }
        public int MaxAppConstant { get; set; }
        /// <summary>
        /// LgaId and Coybustypecode below are nullable, so null means no value was assigned, which
        /// is distinct from 0.
        /// </summary>
        public int? LgaId { get; set; }
        /// <summary>
        /// Email, Telephone and Address are separate from EmailAddress and PhoneNumber above, and
        /// nothing copies values between them.
        /// </summary>
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string Address { get; set; }
        public DateTime MappedDate { get; set; }
        public string Mappedby { get; set; }
        public int MappedbyId { get; set; }
        public long? Coybustypecode { get; set; }
        public string AssessmentType { get; set; }
        public int RenewalType { get; set; }
    }
}
