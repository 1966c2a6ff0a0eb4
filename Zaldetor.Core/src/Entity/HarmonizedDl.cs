/*
 * Carries one combined row with reference numbers, revenue and levy names, payer and merchant
 * details, location and category text, record counts and decimal totals. Every member is a plain
 * auto-property. OutStandingLiabilities, UnpaidLiabilities, TotalLiabilities and Total_Liabilities
 * are stored separately and are never computed here from AssessAmount or AmountPaid. Callers that
 * fill one total must fill any others they read.
 */
using System;

namespace Zaldetor.Core.Entity
{
    public class HarmonizedDl
    {
        public long HarmId { get; set; }
        public int RecordCount { get; set; }
        public int AmountPaidCount { get; set; }
        /// <summary>
        /// ValueId and Monthno have the same names and types as in AssItemPerYearGraph.
        /// </summary>
        public int ValueId { get; set; }
        public string Monthno { get; set; }
        public string HAssRefNo { get; set; }
        public string RevenueName { get; set; }
        /// <summary>
        /// Percentage is a string, so any numeric work on it needs parsing by the caller.
        /// </summary>
        public string Percentage { get; set; }
        public string MinCode { get; set; }
        public string StateFullName { get; set; }
        public decimal OutStandingLiabilities { get; set; }
        public string AssReposRefNo { get; set; }
        public string TaxYear { get; set; }
        public string Salutation { get; set; }
        public string RevenueCode { get; set; }
        public string LevyName { get; set; }
        public long AgentId { get; set; }
        public decimal UnpaidLiabilities { get; set; }
        public decimal HarmonizedAmount { get; set; }
        public decimal AmountPaid { get; set; }
        public decimal AssessAmount { get; set; }
        public string AgentUtin { get; set; }
        public string AgentName { get; set; }
        public string PresentAddress { get; set; }
        public string MerchantCode { get; set; }
        public string StateCode { get; set; }
        public string MerchantName { get; set; }
        public long MinId { get; set; }
        public string MinName { get; set; }
        public string Createdby { get; set; }
        public int CreatedbyId { get; set; }
        /// <summary>
        /// AvailableAsstm and ExpectedMinsCount are plain ints, and nothing here compares them.
        /// </summary>
        public int AvailableAsstm { get; set; }
        public int ExpectedMinsCount { get; set; }
        public DateTime DateCreated { get; set; }
        public bool IsDeleted { get; set; }
        public bool OncePrinted { get; set; }
        public bool IsReversed { get; set; }
        public int SignatureSettings { get; set; }
        public string DeletedBy { get; set; }
        /// <summary>
        /// DateDeleted is nullable, so null means no deletion date was set.
        /// </summary>
        public DateTime? DateDeleted { get; set; }
        public decimal TotalLiabilities { get; set; }
        /// <summary>
        /// Total_Liabilities is a separate property from TotalLiabilities, so writing one leaves
        /// the other unchanged.
        /// </summary>
        public decimal Total_Liabilities { get; set; }
        public string ItemRefNo { get; set; }
        public string ParentAssRefNo { get; set; }
        public string RevLocAddress { get; set; }
        public string LocationName { get; set; }
        public string Telephone { get; set; }
        public string LgaName { get; set; }
        public int LgaId { get; set; }
        public string CategoryType { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// IsNonAnnual is a string here, not the bool used in AssessmentItemsDl, so its values are
        /// text.
        /// </summary>
        public string IsNonAnnual { get; set; }
    }
}
