/*
 * Ties a revenue description and category type to a location with an amount and approval counters,
 * and can carry child rows in a DataTable.
 */
using System;
using System.Data;

namespace Zaldetor.Core.Entity
{
    public class RevenueLocationSetupDetails : Zaldetor.Core.Common.BaseClass
    {


        

        public int RevLocId { get; set; }
        public int RevdespId { get; set; }
        public int CategTypeId { get; set; }
        public int RevenueId { get; set; } 
        /// <summary>
        /// Amount is a string here, not a decimal as in RevenueLocation, so it must be parsed
        /// before any arithmetic.
        /// </summary>
        public string Amount { get; set; }
        public string Createdby { get; set; }
        public string LocationName { get; set; }
        public DateTime DateCreated { get; set; }
        public bool IsDeleted { get; set; }
        public int RevCatTypeId { get; set; }
        public bool IsApproved { get; set; }
        public int MaxApprovedCount { get; set; }
        public int ApprovalCount { get; set; }
        public int MaxAppConstant { get; set; }
        public int LocationId { get; set; }
        public int MinId { get; set; }
        public int CreatedById { get; set; }
        public long InstitutionCode { get; set; }

        public DataTable ChildInfoDataTable { get; set; }
    }

}
