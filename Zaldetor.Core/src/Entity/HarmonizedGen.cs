/*
 * Holds the header of one generated record keyed by HarmId and HAssRefNo, with tax year, payer,
 * creator, institution and deletion data, and inherits BaseClass.
 */
using Zaldetor.Core.Common;
using System;

namespace Zaldetor.Core.Entity
{
    public class HarmonizedGen : BaseClass
    {
        /// <summary>
        /// HarmId is int here but long in HarmonizedDl and AssessmentItemsDl, so assigning from
        /// those types needs a narrowing cast.
        /// </summary>
        public int HarmId { get; set; }
        public string HAssRefNo { get; set; }
        public int TaxYearId { get; set; }
        public string TaxYear { get; set; }
        public int AgentId { get; set; }
        public string AgentUtin { get; set; }
        public string AgentName { get; set; }
        public string PresentAddress { get; set; }
        public string Createdby { get; set; }
        public int CreatedbyId { get; set; }
        public DateTime DateCreated { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// DateDeleted is non-nullable here, unlike in HarmonizedDl, so an unset value reads
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateDeleted { get; set; }
        public string DeletedBy { get; set; }
        public int InstitutionCode { get; set; }
        public string InstitutionName { get; set; }
        public int AssReposId { get; set; }
    }
}
