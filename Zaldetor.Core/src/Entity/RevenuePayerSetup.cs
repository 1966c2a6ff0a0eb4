/*
 * Describes a revenue payer setup: the agent, revenue location, category and year, with amounts,
 * file number, action, approval counters and a disapproval comment, plus BaseClass result fields.
 */
using System;

namespace Zaldetor.Core.Entity
{
    public class RevenuePayerSetup : Zaldetor.Core.Common.BaseClass
    {
        /// <summary>
        /// RevPayerId is the only nullable id, so it can be null while the other ids default to 0.
        /// </summary>
        public long? RevPayerId { get; set; }
        /// <summary>
        /// Total, Amount and UnpaidLiabilities are stored independently; Total is not computed from
        /// the other two.
        /// </summary>
        public decimal Total { get; set; }
        public decimal Amount { get; set; }
        public decimal UnpaidLiabilities { get; set; }
        public int Year { get; set; }
        public int RevLocId { get; set; }
        public long AgentId { get; set; }
        public string AgentUtin { get; set; }
        public int MinId { get; set; }
        public string CategoryType { get; set; }
        public string CategoryName { get; set; }
        public string AgentName { get; set; }
        public string RevLocAddress { get; set; }
        public string FileNumber { get; set; }
        public string Createdby { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// DateCreated and LastDateModified are non-nullable and read DateTime.MinValue when unset.
        /// </summary>
        public DateTime DateCreated { get; set; }
        public bool IsDeleted { get; set; }
        public string LastModifiedBy { get; set; }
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
        public string DisapproveComment { get; set; }
    }
}
