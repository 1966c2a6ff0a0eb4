/*
 * Holds one ledger line for a payer's assessment: names, revenue code and reference, tax year,
 * approval flag and nullable money amounts.
 */
namespace Zaldetor.Core.Entity
{
    public class PayerAssDetailsForLedger
    {
        public string AgentName { get; set; }
        public string AgentUTIN { get; set; }
        public string MinName { get; set; }
        public string Alias { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
        public string RevLocAddress { get; set; }
        public string RevenueRefNo { get; set; }
        /// <summary>
        /// The four amounts are nullable decimals, so null stands apart from 0. Arithmetic on them
        /// yields null if any operand is null.
        /// </summary>
        public decimal? UnpaidLiabilities { get; set; }
        public decimal? Amount { get; set; }
        public decimal? AmountPaid { get; set; }
        public decimal? OutStandingLiabilities { get; set; }
        public string TaxYear { get; set; }
        public string AssReposRefNo { get; set; }
        public bool IsApproved { get; set; }
        /// <summary>
        /// PayerAssDetailID is a nullable long.
        /// </summary>
        public long? PayerAssDetailID { get; set; }
        public string Createdby { get; set; }

    }
}
