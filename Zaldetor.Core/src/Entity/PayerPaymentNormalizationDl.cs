/*
 * Carries one payment line with merchant, payer, assessment, revenue and tax-year references.
 */
namespace Zaldetor.Core.Entity
{
    public class PayerPaymentNormalizationDl
    {
        public PayerPaymentNormalizationDl()
        {
        }
        /// <summary>
        /// MerchantCode is an int here but a string in the other payer and payment types.
        /// </summary>
        public int MerchantCode { get; set; }
        public int MinId { get; set; }
        public string MinCode { get; set; }
        public string PayerUtin { get; set; }
        public string ItemRefNo { get; set; }
        public string AssRefNo { get; set; }
        public decimal? AmountPaid { get; set; }
        public string RevenueCode { get; set; }
        public string TaxYear { get; set; }
        public string PaymentReferenceNumber { get; set; }
    }
    
}
