/*
 * Carries one registration request as text fields: app and merchant codes, payer type, Utin,
 * names, contact data, reason and requester. All members are strings, so no format is checked
 * here.
 */
namespace Zaldetor.Core.Entity
{
    public class OrgRegRequest
    {
        public string AppName { get; set; }
        public string MerchantCode { get; set; }
        public string PayerType { get; set; }
        public string Utin { get; set; }
        public string Payername { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string OrgName { get; set; }
        public string ReasonForRequest { get; set; }
        public string RequestedBy { get; set; }
        public string PhoneNo { get; set; }
    }
}
