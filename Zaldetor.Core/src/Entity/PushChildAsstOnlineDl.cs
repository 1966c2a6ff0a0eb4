/*
 * A child assessment for online posting with payer details, total, narration and revenue; both
 * PushParentAsstOnline types list it.
 */
namespace Zaldetor.Core.Entity
{
    public class PushChildAsstOnlineDl
    {
        public PushChildAsstOnlineDl() { }
        public string AssessmentRefNo { get; set; }
        public string PayerName { get; set; }
        public string Telephone { get; set; }
        public string Address { get; set; }
        public decimal TotalAmount { get; set; }
        public string Narration { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
    }
}
