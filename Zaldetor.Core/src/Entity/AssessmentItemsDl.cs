/*
 * Represents one assessment item row with levy and revenue names, reference numbers, amounts,
 * payer details and deletion data. AssessAmount, AmountPaid, UnpaidLiabilities and
 * TotalLiabilities are independent stored doubles, and nothing here derives one from the others.
 */
using System;

namespace Zaldetor.Core.Entity
{
    public class AssessmentItemsDl
    {
        public long AssItemId { get; set; }
        public long HarmId { get; set; }
        public string HAssRefNo { get; set; }
        public string LevyName { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
        public string ItemRefNo { get; set; }
        public string AssReposRefNo { get; set; }
        /// <summary>
        /// SignatureSettings is bool here, while AssessRepository and HarmonizedDl hold an int of
        /// the same name, so copying between them needs a conversion.
        /// </summary>
        public bool SignatureSettings { get; set; }
        public string OverRideRevenueRefNo { get; set; }
        public string MinCode { get; set; }
        public string MinName { get; set; }
        public Double AssessAmount { get; set; }
        public double AmountPaid { get; set; }
        public double UnpaidLiabilities { get; set; }
        public double TotalLiabilities { get; set; }
        public string TaxYear { get; set; }
        public string AgentUtin { get; set; }
        public string AgentName { get; set; }
        public String PresentAddress { get; set; }
        public string MerchantCode { get; set; }
        public DateTime DateCreated { get; set; }
        public string Createdby { get; set; }
        public string ReversalComment { get; set; }
        public string RevLocAddress { get; set; }
        public string AsstLocation { get; set; }
        public string CategoryType { get; set; }
        public string CategoryName { get; set; }
        public string PhoneNumber { get; set; }
        public string Salutation { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// IsNonAnnual is bool here but a string in HarmonizedDl.
        /// </summary>
        public bool IsNonAnnual { get; set; }
        public string DeletedBy { get; set; }
        /// <summary>
        /// DateDeleted is nullable, so null means no deletion date was set.
        /// </summary>
        public DateTime? DateDeleted { get; set; }
    }
}
