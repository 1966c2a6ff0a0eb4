/*
 * A revenue category with its type, group name, creator and institution, inheriting BaseClass
 * result fields; DateCreated is non-nullable and reads DateTime.MinValue when unset.
 */
using System;

namespace Zaldetor.Core.Entity
{
    public class RevenueCategorySetup : Zaldetor.Core.Common.BaseClass
    {
        public int CategoryTypeId { get; set; }
        public int CategoryId { get; set; }
        public int RevenueId { get; set; }
        public string CategoryName { get; set; }
        public string CategoryGrpName { get; set; }
        public string Createdby { get; set; }
        public int CreatedbyId { get; set; }
        public DateTime DateCreated { get; set; }
        public bool IsDeleted { get; set; }
        public int MinId { get; set; }
        public int InstitutionCode { get; set; }
    }
}
