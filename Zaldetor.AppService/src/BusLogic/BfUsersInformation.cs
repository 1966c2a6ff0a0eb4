/*
 * Hands user account, presiding year and login requests to a new DaUsersInformation on every call
 * and returns its result unchanged. The class has no fields, so login and list calls share nothing
 * here and can run in any order.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfUsersInformation: BfBaseClass
    {
        public UsersInformation UsersInformation_InsertOrUpdate(UsersInformation cUsersInformation)
        {
            return new DaUsersInformation().UsersInformation_InsertOrUpdate(cUsersInformation);
        }

        public UsersInformation UsersInformation_Insert(UsersInformation cUsersInformation)
        {
            return new DaUsersInformation().UsersInformation_Insert(cUsersInformation);
        }

        /// <summary>
        /// Although it is named for presiding years, it takes and returns a UsersInformation, so
        /// the year data travels inside that entity.
        /// </summary>
        public UsersInformation PresidingYear_Insert(UsersInformation cpresidingyear)
        {
            return new DaUsersInformation().PresidingYear_Insert(cpresidingyear);
        }

        public UsersInformation UsersInformation_InsertAgencyAdmin(UsersInformation cUsersInformation)
        {
            return new DaUsersInformation().UsersInformation_InsertAgencyAdmin(cUsersInformation);
        }

        public List<UsersInformation> UsersInformation_List(UsersInformation cUsersInformation)
        {
            return new DaUsersInformation().UsersInformation_List(cUsersInformation);
        }

        /// <summary>
        /// AllAssUserList and AllHarmonizedUserList take the same filter type as
        /// UsersInformation_List, but each calls its own data method.
        /// </summary>
        public List<UsersInformation> AllAssUserList(UsersInformation cUsersInformation)
        {
            return new DaUsersInformation().AllAssUserList(cUsersInformation);
        }

        public List<UsersInformation> AllHarmonizedUserList(UsersInformation cUsersInformation)
        {
            return new DaUsersInformation().AllHarmonizedUserList(cUsersInformation);
        }

        /// <summary>
        /// userId travels as a separate argument next to the filter entity and is forwarded
        /// unchanged.
        /// </summary>
        public List<UsersInformation> UsersInformation_ListApproval(UsersInformation cUsersInformation, int userId)
        {
            return new DaUsersInformation().UsersInformation_ListApproval(cUsersInformation, userId);
        }

        public List<UsersInformation> LoginAccessAccountCount(UsersInformation cUsersInformation)
        {
            return new DaUsersInformation().UsersInformation_List(cUsersInformation);
        }

        public UsersInformation UsersInformation_Delete(UsersInformation cUsersInformation)
        {
            return new DaUsersInformation().UsersInformation_Delete(cUsersInformation);
        }

        /// <summary>
        /// LoginAccessAccount and LoginHarsh each return a single UsersInformation rather than a
        /// list, and neither adds any checks at this layer before forwarding.
        /// </summary>
        public UsersInformation LoginAccessAccount(UsersInformation cUsersInformation)
        {
            return new DaUsersInformation().LoginAccessAccount(cUsersInformation);
        }

        public UsersInformation LoginHarsh(UsersInformation cUsersInforHarsh)
        {
            return new DaUsersInformation().LoginHarsh(cUsersInforHarsh);
        }
    }
}
