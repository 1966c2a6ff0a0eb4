/*
 * Holds one record that joins MinId, revenue, business type and business class ids and names with
 * creator data and a deletion flag, and inherits BaseClass.
 */
using Zaldetor.Core.Common;
using System;

namespace Zaldetor.Core.Entity
{
    public class Ministry : BaseClass
    {
            public long MinId { get; set; }
            public long RevenueId { get; set; }
            public long RevParMapId { get; set; }
            public long CoybustypeId { get; set; }
            public long CreatedbyId { get; set; }
            public string MinName { get; set; }
            public string Coybustypename { get; set; }
            public long InstitutionCode { get; set; }
            public string Createdby { get; set; }
            /// <summary>
            /// DateCreated is nullable, so null means no date was set.
            /// </summary>
            public DateTime? DateCreated { get; set; }
            public bool IsDeleted { get; set; }
        /// <summary>
        /// MinistryCodes and MinistryCode are separate string properties, and nothing here keeps
        /// them in step.
        /// </summary>
        public string MinistryCodes { get; set; }
        public string MinistryCode { get; set; }
        public string BusinessClassName { get; set; }
        public long BusinessClassId { get; set; }
    }
}
