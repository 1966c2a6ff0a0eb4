/*
 * Exposes user account operations by forwarding each call to a new BfUsersInformation and
 * returning its result unchanged, so no state survives between calls at this layer. Several insert
 * paths exist side by side, each going to its own business method. The login methods take a whole
 * UsersInformation rather than separate arguments.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.AppService.BusLogic;

namespace Zaldetor.AppService.Apps
{
    public class UsersInformationService
    {
        public UsersInformation UsersInformation_InsertOrUpdate(UsersInformation cUsersInformation)
        {
            return new BfUsersInformation().UsersInformation_InsertOrUpdate(cUsersInformation);
        }

        public UsersInformation UsersInformation_Insert(UsersInformation cUsersInformation)
        {
            return new BfUsersInformation().UsersInformation_Insert(cUsersInformation);
        }
        /// <summary>
        /// Takes and returns UsersInformation like the user inserts, even though it goes to a
        /// separate PresidingYear_Insert business method.
        /// </summary>
        public UsersInformation PresidingYear_Insert(UsersInformation cpresidingyear)
        {
            return new BfUsersInformation().PresidingYear_Insert(cpresidingyear);
        }

        public UsersInformation UsersInformation_InsertAgencyAdmin(UsersInformation cUsersInformation)
        {
            return new BfUsersInformation().UsersInformation_InsertAgencyAdmin(cUsersInformation);
        }

        public List<UsersInformation> UsersInformation_List(UsersInformation cUsersInformation)
        {
            return new BfUsersInformation().UsersInformation_List(cUsersInformation);
        }

        /// <summary>
        /// userId is forwarded as the second argument to BfUsersInformation with no range check.
        /// </summary>
        public List<UsersInformation> UsersInformation_ListApproval(UsersInformation cUsersInformation, int userId)
        {
            return new BfUsersInformation().UsersInformation_ListApproval(cUsersInformation,userId);
        }

        public List<UsersInformation> AllAssUserList(UsersInformation cUsersInformation)
        {
            return new BfUsersInformation().AllAssUserList(cUsersInformation);
        }

        public List<UsersInformation> AllHarmonizedUserList(UsersInformation cUsersInformation)
        {
            return new BfUsersInformation().AllHarmonizedUserList(cUsersInformation);
        }

        public UsersInformation UsersInformation_Delete(UsersInformation cUsersInformation)
        {
            return new BfUsersInformation().UsersInformation_Delete(cUsersInformation);
        }

        /// <summary>
        /// Returns a single UsersInformation, while LoginAccessAccountCount below returns a list
        /// for the same input type.
        /// </summary>
        public UsersInformation LoginAccessAccount(UsersInformation cUsersInformation)
        {
            return new BfUsersInformation().LoginAccessAccount(cUsersInformation);
        }

        /// <summary>
        /// Goes to its own BfUsersInformation method, LoginHarsh, with the same input and output
        /// types as LoginAccessAccount.
        /// </summary>
        public UsersInformation LoginHarsh(UsersInformation cUsersInforHarsh)
        {
            return new BfUsersInformation().LoginHarsh(cUsersInforHarsh);
        }

        public List<UsersInformation> LoginAccessAccountCount(UsersInformation cUsersInformation)
        {
            return new BfUsersInformation().LoginAccessAccountCount(cUsersInformation);
        }
    }
}
