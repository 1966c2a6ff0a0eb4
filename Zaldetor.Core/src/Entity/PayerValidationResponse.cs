/*
 * Describes a validated payer: identity, contact details, payer type, and the business class,
 * business type and Lga, each as both an id and a name.
 */
namespace Zaldetor.Core.Entity
{
    public class PayerValidationResponse
    {
        public PayerValidationResponse()
        {
        }
        public string MerchantCode { get; set; }
        public string PayerUtin { get; set; }
        public string PayerName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string PayerType { get; set; }
        /// <summary>
        /// The three id properties are nullable, so an absent id stays null.
        /// </summary>
        public int? LgaId { get; set; }
        public int? BusinessTypeID { get; set; }
        public int? BusinessClassId { get; set; }
        public string BusinessClassName { get; set; }
        public string BusinessTypeName { get; set; }
        public string LgaName { get; set; }

    }
    
}
