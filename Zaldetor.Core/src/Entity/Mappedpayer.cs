/*
 * Records one payer mapping: the payer, institution and MinId, who mapped it and when, contact
 * data, and optional LgaId, business type and business class ids. It inherits BaseClass.
 */
using Zaldetor.Core.Common;
using System;

namespace Zaldetor.Core.Entity
{
    public class Mappedpayer : BaseClass
    {
        /// <summary>
        /// MappedPayaId is int, while Payer.MappedPayaID and MappedPayerDl.MappedPayerId are long.
        /// </summary>
        public int MappedPayaId { get; set; }
        /// <summary>
        /// AgentId, Coybustypecode, LgaId, BusinessTypeId and BusinessClassId are nullable, so null
        /// marks an unset value apart from 0.
        /// </summary>
        public long? AgentId { get; set; }
        public string AgentName { get; set; }
        public string AgentUtin { get; set; }
        public int InstitutionCode { get; set; }
        public long? Coybustypecode { get; set; }
        public int MinId { get; set; }
        public DateTime MappedDate { get; set; }
        public string Mappedby { get; set; }
        public int MappedbyId { get; set; }
        public bool IsDeleted { get; set; }
        public int? LgaId { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string Address { get; set; }
        public int? BusinessTypeId { get; set; }
        public int? BusinessClassId { get; set; }
    }
}
