/*
 * Holds one payer's revenue setup: amount, location, category, revenue and type ids and names,
 * creation and last-change data, and approval counters. It inherits BaseClass. No member computes
 * anything, so IsApproved is not derived here from ApprovalCount or MaxApprovedCount.
 */
using Zaldetor.Core.Common;
using System;

namespace Zaldetor.Core
{
    public class RevenuePayerSetup : BaseClass
    {
        public int RevPayerId { get; set; }
        /// <summary>
        /// Amount is double, unlike the decimal amounts in DetailsOfMDAWithRates and
        /// AssPayerAjaxParameter.
        /// </summary>
        public double Amount { get; set; }
        public int RevLocId { get; set; }
        public int AgentId { get; set; }
        public int MinId { get; set; }
        public string CategoryType { get; set; }
        public string CategoryName { get; set; }
        public string AgentName { get; set; }
        public string Createdby { get; set; }
        public DateTime DateCreated { get; set; }
        public bool IsDeleted { get; set; }
        public string LastModifiedBy { get; set; }
        /// <summary>
        /// LastDateModified is non-nullable, so a never-set value reads DateTime.MinValue.
        /// </summary>
        public DateTime LastDateModified { get; set; }
        public bool IsApproved { get; set; }
        public int MaxApprovedCount { get; set; }
        public int ApprovalCount { get; set; }
        public int RevenueId { get; set; }
        public int CategoryId { get; set; }
        public int LocationId { get; set; }
        public string RevenueName { get; set; }
        public int TypeId { get; set; }
        public string Location { get; set; }
        public int CreatedById { get; set; }
        public int ModuleId { get; set; }
    }
}
