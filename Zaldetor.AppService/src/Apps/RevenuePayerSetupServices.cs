/*
 * Forwards revenue payer setup requests to a BfRevenuePayerSetup created for each call and returns
 * its result unchanged. The approval lists add an int user id after the entity.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.AppService.BusLogic;

namespace Zaldetor.AppService.Apps
{
    public class RevenuePayerSetupServices
    {
        public RevenuePayerSetup RevenuePayerSetup_InsertOrUpdate(RevenuePayerSetup cRevenuePayerSetup)
        {
            return new BfRevenuePayerSetup().RevenuePayerSetup_InsertOrUpdate(cRevenuePayerSetup);
        }

        public List<RevenuePayerSetup> RevenuePayerSetup_ListApproval(RevenuePayerSetup cRevenuePayerSetup, int userId)
        {
            return new BfRevenuePayerSetup().RevenuePayerSetup_ListApproval(cRevenuePayerSetup, userId);
        }

        /// <summary>
        /// minId is an optional string that defaults to null, so calling with no argument passes
        /// null on to BfRevenuePayerSetup. How null is treated is decided there, not here.
        /// </summary>
        public List<RevenuePayerSetup> RevenuePayerSetup_ListUnApproveSetup(string minId=null)
        {
            return new BfRevenuePayerSetup().RevenuePayerSetup_ListUnApproveSetup(minId);
        }
        
        public List<RevenuePayerSetup> RevenuePayerSetupModification_ListApproval(RevenuePayerSetup cRevenuePayerSetup, int userId)
        {
            return new BfRevenuePayerSetup().RevenuePayerSetupModification_ListApproval(cRevenuePayerSetup, userId);
        }

        public RevenuePayerSetup RevenuePayerSetup_Delete(RevenuePayerSetup cRevenuePayerSetup)
        {
            return new BfRevenuePayerSetup().RevenuePayerSetup_Delete(cRevenuePayerSetup);
        }
    }
}
