/*
 * Holds one institution with its code, state name and id, entry date and deletion flag, and
 * inherits BaseClass.
 */
using Zaldetor.Core.Common;
using System;

namespace Zaldetor.Core.Entity
{
    public class Institution : BaseClass
    {
        public int InstitutionCode { get; set; }
        public string StateName { get; set; }
        /// <summary>
        /// StateId is stored as a string.
        /// </summary>
        public string StateId { get; set; }
        public DateTime DateEntered { get; set; }
        public bool IsDeleted { get; set; }
    }
}
