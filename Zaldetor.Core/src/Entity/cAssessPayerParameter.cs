/*
 * Groups the inputs for assessing one payer: revenue, category and category-type ids as strings,
 * plus the payer's contact and mapping fields.
 */
namespace Zaldetor.Core.Entity
{
    public class cAssessPayerParameter
    {
        /// <summary>
        /// The fields from AgentName onward match MappedPayerDl by name and type, so values can be
        /// copied member for member.
        /// </summary>
        public string RevenueId { get; set; }
        public string CategoryId { get; set; }
        public string CategoryTypeId { get; set; }
        public string AgentName { get; set; }
        public string PresentAddress { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public long Coybustypecode { get; set; }
        public long LgaId { get; set; }
        public long MappedPayerId { get; set; }
        public string MerchantCode { get; set; }
        public string Salutation { get; set; }
    }
}
