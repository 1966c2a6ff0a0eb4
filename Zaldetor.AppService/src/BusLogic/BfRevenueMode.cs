/*
 * Passes revenue mode insert-or-update, list and delete calls straight to a new DaRevenueMode each
 * time and returns its result as is; the class keeps no state.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfRevenueMode : BfBaseClass
    {
        public RevenueMode RevenueMode_InsertOrUpdate(RevenueMode cRevenueMode)
        {
            return new DaRevenueMode().RevenueMode_InsertOrUpdate(cRevenueMode);
        }
        public List<RevenueMode> RevenueMode_List(RevenueMode cRevenueMode)
        {
            return new DaRevenueMode().RevenueMode_List(cRevenueMode);
        }

        public RevenueMode RevenueMode_Delete(RevenueMode cRevenueMode)
        {
            return new DaRevenueMode().RevenueMode_Delete(cRevenueMode);
        }

    }
}
