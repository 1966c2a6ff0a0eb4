/*
 * Registration details for a tax agent or organization; payer-style names are exposed as read-only
 * views over the registration fields.
 */
namespace Zaldetor.Core.Entity
{
    public class RegistrationInfoObject
    {
        public RegistrationInfoObject()
        {
        }
        public string MerchantCode { get; set; }
        public string TaxAgentTin { get; set; }
        public string OrganizationName { get; set; }
        public string BranchName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string LgaName { get; set; }

        /// <summary>
        /// PayerUtin and PayerName have no setter and simply return TaxAgentTin and
        /// OrganizationName.
        /// </summary>
        public string PayerUtin { get {
                return TaxAgentTin;
            } }

        public string PayerName
        { get {
                return OrganizationName;
            }
        }

        public string Address
        {
            get
            {
                // For Address1 "1 First Road", Address2 "Suite 2", City "Town", LgaName "North"
                // this gives "1 First Road,Suite 2 Town North"; null parts become empty, so all
                // nulls give a comma and two spaces.
                return Address1 + "," +  Address2 + " " + City + " " + LgaName;
            }
        }

        public string Phone { get; set; }
        public string Email { get; set; }
        public string PayerType { get; set; }
        public int? LgaId { get; set; }
        public int? BusinessTypeID { get; set; }
        public int? BusinessClassId { get; set; }
        public string BusinessClassName { get; set; }
        public string BusinessTypeName { get; set; }
    }
}
