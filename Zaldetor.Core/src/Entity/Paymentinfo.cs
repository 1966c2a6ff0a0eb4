/*
 * Paymentinfo describes one payment against an assessment with payer, revenue, agency and merchant
 * details; PaymentInfoParameters groups merchant, app, agency and platform codes with year values,
 * all as strings.
 */
using System;

namespace Zaldetor.Core.Entity
{
    public class Paymentinfo
    {
        public Paymentinfo()
        {
        }
        public string Payername { get; set; }
        public string PayerAddress { get; set; }
        public string RevenueName { get; set; }
        public string RevenueCode { get; set; }
        public string AgencyName { get; set; }
        public string AgencyCode { get; set; }
        public string AssessmentRefNo { get; set; }
        public string PaymentYear { get; set; }
        /// <summary>
        /// Balance and Amountpaid are nullable, while PaymentDate is not and reads
        /// DateTime.MinValue when unset.
        /// </summary>
        public decimal? Balance { get; set; }
        public decimal? Amountpaid { get; set; }
        public string MerchantCode { get; set; }
        public string PayerUtin { get; set; }
        public DateTime PaymentDate { get; set; }
    }

    public class PaymentInfoParameters
    {
        public PaymentInfoParameters()
        {
        }
        public string MerchantCode { get; set; }
        public string AppName { get; set; }
        /// <summary>
        /// Year and TaxYear are separate strings; neither is parsed or checked here.
        /// </summary>
        public string Year { get; set; }
        public string AgencyCode { get; set; }
        public string TaxYear { get; set; }
        public string PlatformCode { get; set; }
    }
}
