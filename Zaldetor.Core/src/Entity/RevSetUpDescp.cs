/*
 * Describes a revenue setup entry: amount, category, frequency, mode, module and approval
 * counters, with the BaseClass result fields.
 */
using System;

namespace Zaldetor.Core.Entity
{
    public class RevSetUpDescp: Zaldetor.Core.Common.BaseClass
    {
        public int RevdespId { get; set; }
        /// <summary>
        /// RevLocid is an int and RevLocids a long; they are independent, so setting one leaves the
        /// other at 0.
        /// </summary>
        public int RevLocid { get; set; }
        public long RevLocids { get; set; }
        public decimal Amount { get; set; }
        public int CategoryId { get; set; }
        public string Alias { get; set; }
        public string Createdby { get; set; }
        public string CategoryName { get; set; }
        public string FrequencyInterpretation { get; set; }
        public string CategoryType { get; set; }
        public DateTime DateCreated { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public string LastModifiedBy { get; set; }
        public int FrequencyId { get; set; }
        public int RevenueId { get; set; }
        public string RevenueName { get; set; }
        public int RevenueModeId { get; set; }
        public int MinId { get; set; }
        public int ModuleId { get; set; }
        /// <summary>
        /// IsApproved, MaxApprovedCount, MaxAppConstant and ApprovalCount are stored values;
        /// nothing here compares the count with the maximum.
        /// </summary>
        public bool IsApproved { get; set; }
        public int MaxApprovedCount { get; set; }
        public int MaxAppConstant { get; set; }
        public int ApprovalCount { get; set; }
        public long InstitutionCode { get; set; }
        public int CreatedById { get; set; }
    }
}
