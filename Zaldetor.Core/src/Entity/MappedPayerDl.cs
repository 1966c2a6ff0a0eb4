/*
 * Carries the details of one mapped payer: codes, names, contact text, ids and a reason string.
 */
namespace Zaldetor.Core.Entity
{
    public class MappedPayerDl
    {
        public string MinCode { get; set; }
        public string AgentUtin { get; set; }
        /// <summary>
        /// AgentID is a string here, whereas Payer and AssessRepository hold AgentId as a long, so
        /// conversions need parsing.
        /// </summary>
        public string AgentID { get; set; }
        public string AgentName { get; set; }
        public string PresentAddress { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Coybustypecode and LgaId are non-nullable long, so a missing value reads 0.
        /// </summary>
        public long Coybustypecode { get; set; }
        public long LgaId { get; set; }
        public long MappedPayerId { get; set; }
        public string MerchantCode { get; set; }
        public string Salutation { get; set; }
        public string ReasonForRequest { get; set; }
    }
}
