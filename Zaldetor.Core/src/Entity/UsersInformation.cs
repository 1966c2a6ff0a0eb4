/*
 * Holds a user account: names, login name and password, activation and lock state, MinId, MinName
 * and MinistryCode, state, user level, approval counters and audit fields, inheriting BaseClass
 * result fields.
 */
using System;

namespace Zaldetor.Core.Entity
{
    public class UsersInformation : Zaldetor.Core.Common.BaseClass
    {
        public string FirstName { get; set; }
        public string OtherNames { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// UserId is nullable, while CreatedById and LastModifiedById default to 0.
        /// </summary>
        public int? UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string VCode { get; set; }
        /// <summary>
        /// WrongLoginAttempt is a stored counter; nothing here increments it or locks the account.
        /// </summary>
        public int WrongLoginAttempt { get; set; }
        public bool IsEnabled { get; set; }
        /// <summary>
        /// IsAccountActivated is a three-state bool?, while IsEnabled and PwdExpired are plain
        /// bools defaulting to false.
        /// </summary>
        public bool? IsAccountActivated { get; set; }
        public bool PwdExpired { get; set; }
        /// <summary>
        /// IsLocked is a char, not a bool, so it holds a character and defaults to '\0'.
        /// </summary>
        public char IsLocked { get; set; }
        public int MinId { get; set; }        
        public Guid ActivationCode { get; set; }
        public int MaxAppConstant { get; set; }
        public string MinName { get; set; }
        public string MinistryCode { get; set; }
        public string StateId { get; set; }
        public string StateName { get; set; }
        public int InstitutionCode { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? EnabledDate { get; set; }        
        public string CreatedBy { get; set; }
        public string Year { get; set; }
        public int CreatedById { get; set; }
        public bool IsDeleted { get; set; }
        public bool? HarmonizedStatus { get; set; }
        public bool? QuantityBase { get; set; }
        public bool? NonAssBaseSetUp { get; set; }
        public string LastModifiedBy { get; set; }
        public string UserLevel { get; set; }
        public int LastModifiedById { get; set; }
        /// <summary>
        /// DateLastmodified and AccountActivatedDate are non-nullable and read DateTime.MinValue
        /// when unset, unlike CreatedDate and EnabledDate.
        /// </summary>
        public DateTime DateLastmodified { get; set; }
        public DateTime AccountActivatedDate { get; set; }
        public bool IsApproved { get; set; }
        public int MaxApprovedCount { get; set; }
        public int ApprovalCount { get; set; }
        public int UserLevelId { get; set; }
        public int HarmonizedUserLevelId { get; set; }
        public int AssessmentTypeId { get; set; }
        public long HarmId { get; set; }

    }
}
