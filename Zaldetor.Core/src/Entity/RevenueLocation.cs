/*
 * A revenue location with its amount, category type, revenue and approval counters, inheriting
 * BaseClass result fields.
 */
using System;

namespace Zaldetor.Core.Entity
{
    public class RevenueLocation : Zaldetor.Core.Common.BaseClass
    {
        public int LocationId { get; set; }
        public int CategoryTypeId { get; set; }
        public decimal Amount { get; set; }
        public int MaxAppConstant { get; set; }        
        public string LocationName { get; set; }
        public string Createdby { get; set; }
        public int CreatedbyId { get; set; }
        /// <summary>
        /// Both dates are nullable here, so an unset date is null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? DateCreated { get; set; }
        public DateTime? DateLastmodified { get; set; }
        public string LastModifiedBy { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// MinId and InstitutionCode are longs here, while the other revenue entities use int for
        /// MinId.
        /// </summary>
        public long MinId { get; set; }
        public long InstitutionCode { get; set; }
        public bool IsApproved { get; set; }
        public int MaxApprovedCount { get; set; }
        public int ApprovalCount { get; set; }
        public int RevenueId { get; set; }
        public string ModuleId { get; set; }
        public string RevenueName { get; set; }
        public string MinName { get; set; }
    }
}
