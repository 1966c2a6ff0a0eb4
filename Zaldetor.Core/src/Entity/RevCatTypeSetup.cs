/*
 * Links a revenue category to a category type, name and group under a revenue, with MinId,
 * InstitutionCode, creator and deletion fields and the BaseClass result fields.
 */
using System;

namespace Zaldetor.Core.Entity
{
    public class RevCatTypeSetup : Zaldetor.Core.Common.BaseClass
    {
        public int RevCatTypeId { get; set; }
        /// <summary>
        /// CategTypeId and CategoryTypeId are separate properties; all ids here are non-nullable
        /// ints, so unset ones read 0.
        /// </summary>
        public int CategTypeId { get; set; }
        public int CategoryId { get; set; }
        public int CategoryTypeId { get; set; }
        public int CategoryNameId { get; set; }
        public string CategoryName { get; set; }
        public string CategoryGrpName { get; set; }
        public string CategoryType { get; set; }
        public string Createdby { get; set; }
        public DateTime DateCreated { get; set; }
        public bool IsDeleted { get; set; }
        public int MinId { get; set; }
        public int RevdespId { get; set; }
        public int CreatedById { get; set; }
        public int RevenueId { get; set; }
        public int InstitutionCode { get; set; }
    }
}
