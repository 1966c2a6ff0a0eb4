/*
 * Routes revenue setup description operations to a fresh BfRevSetUpDescp on every call and returns
 * its result without change. The two approval lists take an extra int user id, passed on after the
 * entity.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.AppService.BusLogic;

namespace Zaldetor.AppService.Apps
{
    public class RevSetUpDescpServices
    {
        public RevSetUpDescp RevenueSetUpDescription_InsertOrUpdate(RevSetUpDescp cRevSetUpDescp)
        {
            return new BfRevSetUpDescp().RevenueSetUpDescription_InsertOrUpdate(cRevSetUpDescp);
        }

        public List<RevSetUpDescp> RevenueSetUpDescription_ListApproval(RevSetUpDescp cRevSetUpDescp, int userId)
        {
            return new BfRevSetUpDescp().RevenueSetUpDescription_ListApproval(cRevSetUpDescp, userId);
        }

        public List<RevSetUpDescp> RevenueSetUpDescription_ListApprovalForRateEdited(RevSetUpDescp cRevSetUpDescp, int userId)
        {
            return new BfRevSetUpDescp().RevenueSetUpDescription_ListApprovalForRateEdited(cRevSetUpDescp, userId);
        }

        public List<RevSetUpDescp> RevenueSetUpDescp_ListBind(RevSetUpDescp cRevSetUpDescp)
        {
            return new BfRevSetUpDescp().RevenueSetUpDescp_ListBind(cRevSetUpDescp);
        }

        /// <summary>
        /// Unlike its neighbours, this method takes and returns RevCatTypeCombine rather than
        /// RevSetUpDescp, though it still goes to the same BfRevSetUpDescp type.
        /// </summary>
        public List<RevCatTypeCombine> RevenueSetUpDescription_ListWithChk(RevCatTypeCombine cRevCatTypeCombine)
        {
            return new BfRevSetUpDescp().RevenueSetUpDescription_ListWithChk(cRevCatTypeCombine);
        }

        /// <summary>
        /// Returns the entity that the business layer gives back from the removal, rather than a
        /// flag.
        /// </summary>
        public RevSetUpDescp RevenueSetUpDescription_Delete(RevSetUpDescp cRevSetUpDescp)
        {
            return new BfRevSetUpDescp().RevenueSetUpDescription_Delete(cRevSetUpDescp);
        }
    }
}
