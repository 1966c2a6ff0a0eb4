/*
 * A revenue with its code, name and MinId; DateEntered is nullable, so an unknown entry date stays
 * null.
 */
using System;

namespace Zaldetor.Core.Entity
{
    public class Revenue : Zaldetor.Core.Common.BaseClass
    {
        public int RevenueId { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
        public DateTime? DateEntered { get; set; }
        public bool IsDeleted { get; set; }
        public int MinId { get; set; }
    }
}
