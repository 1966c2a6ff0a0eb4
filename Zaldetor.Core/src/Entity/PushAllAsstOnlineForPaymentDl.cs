/*
 * Nests a parent assessment and its child assessments for online payment; the parent holds the
 * total and contact details, and each child adds a revenue code and name. The outer class only
 * hosts the two nested types.
 */
using System.Collections.Generic;


namespace Zaldetor.Core.Entity
{
    public class PushAllAsstOnlineForPaymentDl
    {
        public PushAllAsstOnlineForPaymentDl() { }
        public class PushChildAsstForPayDl
        {
            public string AssessmentRefNo { get; set; }
            public string PayerName { get; set; }
            public string Telephone { get; set; }
            public string Address { get; set; }
            public decimal TotalAmount { get; set; }
            public string Narration { get; set; }
            public string RevenueCode { get; set; }
            public string RevenueName { get; set; }
        }


        public class PushParentAsstForPayDl
        {
            public string AssessmentRefNo { get; set; }
            public string PayerName { get; set; }
            public string Telephone { get; set; }
            public string Address { get; set; }
            public decimal TotalAmount { get; set; }
            public string Narration { get; set; }
            /// <summary>
            /// The property shares its name with its element type and stays null until assigned,
            /// because no constructor creates it.
            /// </summary>
            public List<PushChildAsstForPayDl> PushChildAsstForPayDl { get; set; }
        }

    }
}
