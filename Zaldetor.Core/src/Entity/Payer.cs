/*
 * Holds one payer's identity, personal and contact details together with mapping, institution,
 * business type and tax-year data, and inherits BaseClass. All members are plain auto-properties.
 */
using Zaldetor.Core.Common;
using System;

namespace Zaldetor.Core.Entity
{
    public class Payer : BaseClass
    {
        public long AgentId { get; set; }
        public long MappedPayaID { get; set; }
        /// <summary>
        /// TaxYearId (int) and TaxYearIds (long) are separate properties, so setting one does not
        /// set the other.
        /// </summary>
        public int TaxYearId { get; set; }
        public long TaxYearIds { get; set; }
        /// <summary>
        /// AssYear is a string, not a number.
        /// </summary>
        public string AssYear { get; set; }
        public long MinId { get; set; }
        public string AgentUtin { get; set; }
        public string AgentName { get; set; }
        public string MinName { get; set; }
        public int InstitutionCode { get; set; }
        public long Coybustypecode { get; set; }
        public string Coybustypename { get; set; }
        public string InstitutionName { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// DateCreated and MappedDate are non-nullable, so unset values read DateTime.MinValue.
        /// </summary>
        public DateTime DateCreated { get; set; }
        public DateTime MappedDate { get; set; }
        public string Surname { get; set; }
        public string Salutation { get; set; }
        public string Mappedby { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string Nationality { get; set; }
        public string Occupation { get; set; }
        public string StateOfOrigin { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public string PresentAddress { get; set; }
        public string Category { get; set; }
    }
}
