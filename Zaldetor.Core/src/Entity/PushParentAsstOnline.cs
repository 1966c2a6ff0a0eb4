/*
 * A parent assessment with payer details, total and narration, holding its child assessments in a
 * list.
 */
using System.Collections.Generic;

namespace Zaldetor.Core.Entity
{  
    public  class PushParentAsstOnline
    {
        public PushParentAsstOnline()
        {
            // The list is created here, so children can be added right after construction without
            // a null check.
            PushChildAsstOnlineDl = new List<PushChildAsstOnlineDl>();
        }
        
        public string AssessmentRefNo { get; set; }
        public string PayerName { get; set; }
        public string Telephone { get; set; }
        public string Address { get; set; }
        public decimal TotalAmount { get; set; }
        public string Narration { get; set; }
        public List<PushChildAsstOnlineDl> PushChildAsstOnlineDl { get; set; }
    }
}
