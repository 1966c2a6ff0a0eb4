/*
 * Combines a revenue's category type with its location, frequency, mode, amount and approval
 * counters, and can carry child rows in a DataTable; it inherits the result fields of BaseClass.
 */
using System;
using System.Data;

namespace Zaldetor.Core.Entity
{
    public class RevCatTypeCombine: Zaldetor.Core.Common.BaseClass
    {
        public int? RevdespId { get; set; }
        /// <summary>
        /// CategoryTypeId and CategTypeId are independent properties, as are CreatedById and
        /// CreatedbyId below; setting one spelling leaves the other at its default.
        /// </summary>
        public int? CategoryTypeId { get; set; }
        public int? CategTypeId { get; set; } 
        public string Createdby { get; set; }
        public string CategoryGrpName { get; set; }
        /// <summary>
        /// DateCreated and LastModifiedDate are non-nullable, so unset values read
        /// DateTime.MinValue; only DateEntered can be null.
        /// </summary>
        public DateTime DateCreated { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public string LastModifiedBy { get; set; }
        public int? FrequencyId { get; set; }
        public int RevenueId { get; set; }
        public string RevenueName { get; set; }
        public string RevenueModeName { get; set; }
        public int? RevenueModeId { get; set; }
        public int MinId { get; set; }
        public bool IsApproved { get; set; }
        public int MaxApprovedCount { get; set; }
        public int MaxAppConstant { get; set; }
        public int ApprovalCount { get; set; } 
        public long InstitutionCode { get; set; }
        public int CreatedById { get; set; }
        public int RevLocId { get; set; }
        public decimal Amount { get; set; }
        public string LocationName { get; set; }
        public int? RevCatTypeId { get; set; }
        public string CategoryName { get; set; }
        public string CategoryType { get; set; } 
        public string RevenueCode { get; set; } 
        public DateTime? DateEntered { get; set; }
        public string FrequencyName { get; set; }
        public int LocationId { get; set; } 
        public int CreatedbyId { get; set; }
        public string ModuleId { get; set; }
        /// <summary>
        /// ChildInfoDataTable is null until assigned; its columns are not defined here.
        /// </summary>
        public DataTable ChildInfoDataTable { get; set; }

    }

}
