using System.Collections.Generic;

namespace ConsolidatedBillingSystem.Models
{
    /// <summary>
    /// One tax clearance certificate as the TaxSmart service returns it
    /// (api/tcc/clearance/fetchTccDetailsWebsite/{tccNo}): the income, business income and payment
    /// lines behind it. A certificate with no income line counts as not found.
    /// </summary>
    public class PushParentPaymentInfoDl
    {
        public List<PushChildIncomeInfoDl> PushChildIncomeInfoDl { get; set; }
        public List<PushChildBusinessIncomeInfoDl> PushChildBusinessIncomeInfo { get; set; }
        public List<PushChildPaymentInfoDl> PushChildPaymentInfoDl { get; set; }
    }

    /// <summary>
    /// Income and tax paid for one tax year of the certificate.
    /// </summary>
    public class PushChildIncomeInfoDl
    {
        public int TaxYear { get; set; }
        public decimal TaxPaid { get; set; }
    }

    /// <summary>
    /// Business profit declared for one assessment year.
    /// </summary>
    public class PushChildBusinessIncomeInfoDl
    {
        public int AssessmentYear { get; set; }
        public decimal NetProfit { get; set; }
    }

    /// <summary>
    /// One payment counted towards the certificate.
    /// </summary>
    public class PushChildPaymentInfoDl
    {
        public decimal AmountPaid { get; set; }
    }
}
