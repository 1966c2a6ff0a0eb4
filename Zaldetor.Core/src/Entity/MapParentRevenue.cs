/*
 * Holds one revenue with its code, name and MinId, plus an optional entry date and a deletion
 * flag, and inherits BaseClass.
 */
using Zaldetor.Core.Common;
using System;

namespace Zaldetor.Core.Entity
{
    public class MapParentRevenue : BaseClass
    {
        public int RevenueId { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
        /// <summary>
        /// DateEntered is nullable, so null means no date was recorded.
        /// </summary>
        public DateTime? DateEntered { get; set; }
        public bool IsDeleted { get; set; }

        public int MinId { get; set; }

    }
}
