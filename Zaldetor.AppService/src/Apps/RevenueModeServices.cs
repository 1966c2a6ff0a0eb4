/*
 * Thin pass-through for revenue mode records: each of its three methods builds a new
 * BfRevenueMode, forwards the RevenueMode argument unchanged and returns the business layer's
 * result, with no checks here.
 */
using Zaldetor.AppService.BusLogic;
using Zaldetor.Core.Entity;
using System.Collections.Generic;

namespace Zaldetor.AppService.Apps
{
    public class RevenueModeServices
    {
        public RevenueMode RevenueMode_InsertOrUpdate(RevenueMode cRevenueMode)
        {
            return new BfRevenueMode().RevenueMode_InsertOrUpdate(cRevenueMode);
        }

        public List<RevenueMode> RevenueMode_List(RevenueMode cRevenueMode)
        {
            return new BfRevenueMode().RevenueMode_List(cRevenueMode);
        }

        public RevenueMode RevenueMode_Delete(RevenueMode cRevenueMode)
        {
            return new BfRevenueMode().RevenueMode_Delete(cRevenueMode);
        }
    }
}
