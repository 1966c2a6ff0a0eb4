/*
 * Forwards revenue description setup requests to a new DaRevSetUpDescp on each call and returns
 * its result unchanged, with no fields and so no state shared across calls.
 */
using System.Collections.Generic;
using Zaldetor.DataAccess.Entity;
using Zaldetor.Core.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfRevSetUpDescp : BfBaseClass
    {
        public RevSetUpDescp RevenueSetUpDescription_InsertOrUpdate(RevSetUpDescp cRevSetUpDescp)
        {
            return new DaRevSetUpDescp().RevenueSetUpDescription_InsertOrUpdate(cRevSetUpDescp);
        }
        public List<RevSetUpDescp> RevenueSetUpDescription_ListApproval(RevSetUpDescp cRevSetUpDescp, int userId)
        {
            return new DaRevSetUpDescp().RevenueSetUpDescription_ListApproval(cRevSetUpDescp, userId);
        }

        /// <summary>
        /// Takes the same arguments as RevenueSetUpDescription_ListApproval, including userId, and
        /// the two differ only in which data method they call.
        /// </summary>
        public List<RevSetUpDescp> RevenueSetUpDescription_ListApprovalForRateEdited(RevSetUpDescp cRevSetUpDescp, int userId)
        {
            return new DaRevSetUpDescp().RevenueSetUpDescription_ListApprovalForRateEdited(cRevSetUpDescp,userId);
        }
        public List<RevSetUpDescp> RevenueSetUpDescp_ListBind(RevSetUpDescp cRevSetUpDescp)
        {
            return new DaRevSetUpDescp().RevenueSetUpDescp_ListBind(cRevSetUpDescp);
        }
        /// <summary>
        /// The only member here that works on RevCatTypeCombine rather than RevSetUpDescp, both in
        /// its input and in each returned item.
        /// </summary>
        public List<RevCatTypeCombine> RevenueSetUpDescription_ListWithChk(RevCatTypeCombine cRevCatTypeCombine)
        {
            return new DaRevSetUpDescp().RevenueSetUpDescription_ListWithChk(cRevCatTypeCombine);
        }

        public RevSetUpDescp RevenueSetUpDescription_Delete(RevSetUpDescp cRevSetUpDescp)
        {
            return new DaRevSetUpDescp().RevenueSetUpDescription_Delete(cRevSetUpDescp);
        }
    }
}
