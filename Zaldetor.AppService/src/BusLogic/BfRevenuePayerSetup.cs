/*
 * Relays revenue payer setup calls to a new DaRevenuePayerSetup on each call and returns whatever
 * it gives back, holding no state of its own.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;


namespace Zaldetor.AppService.BusLogic
{
    public class BfRevenuePayerSetup : BfBaseClass
    {
        public RevenuePayerSetup RevenuePayerSetup_InsertOrUpdate(RevenuePayerSetup cRevenuePayerSetup)
        {
            return new DaRevenuePayerSetup().RevenuePayerSetup_InsertOrUpdate(cRevenuePayerSetup);
        }
        public List<RevenuePayerSetup> RevenuePayerSetup_ListApproval(RevenuePayerSetup cRevenuePayerSetup, int userId)
        {
            return new DaRevenuePayerSetup().RevenuePayerSetup_ListApproval(cRevenuePayerSetup, userId);
        }
        
        /// <summary>
        /// Unlike the other list methods, it takes no entity or userId, and minId defaults to null
        /// and is forwarded as given.
        /// </summary>
        public List<RevenuePayerSetup> RevenuePayerSetup_ListUnApproveSetup(string minId=null)
        {
            return new DaRevenuePayerSetup().RevenuePayerSetup_ListUnApproveSetup(minId);
        }


        /// <summary>
        /// Has the same signature as RevenuePayerSetup_ListApproval, and only the data method it
        /// calls differs.
        /// </summary>
        public List<RevenuePayerSetup> RevenuePayerSetupModification_ListApproval(RevenuePayerSetup cRevenuePayerSetup, int userId)
        {
            return new DaRevenuePayerSetup().RevenuePayerSetupModification_ListApproval(cRevenuePayerSetup, userId);
        }


        public RevenuePayerSetup RevenuePayerSetup_Delete(RevenuePayerSetup cRevenuePayerSetup)
        {
            return new DaRevenuePayerSetup().RevenuePayerSetup_Delete(cRevenuePayerSetup);
        }

    }
}
