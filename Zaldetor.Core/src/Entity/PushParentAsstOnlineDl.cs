/*
 * Same shape as PushParentAsstOnline, but its constructor leaves PushChildAsstOnlineDl null, so a
 * list must be assigned before any child is added.
 */
using System.Collections.Generic;


namespace Zaldetor.Core.Entity
{
    public class PushParentAsstOnlineDl
    {
        public PushParentAsstOnlineDl() { }
        public string AssessmentRefNo { get; set; }
        public string PayerName { get; set; }
        public string Telephone { get; set; }
        public string Address { get; set; }
        public decimal TotalAmount { get; set; }
        public string Narration { get; set; }
        public List<PushChildAsstOnlineDl> PushChildAsstOnlineDl { get; set; }

    }
}
