/*
 * Hands each revenue name operation to a new BfRevenue, passing the Revenue argument through and
 * returning the result unchanged, so this class holds no state of its own.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.AppService.BusLogic;

namespace Zaldetor.AppService.Apps
{
    public class RevenueService
    {
        public Revenue RevenueName_InsertOrUpdate(Revenue cRevenue)
        {
            return new BfRevenue().RevenueName_InsertOrUpdate(cRevenue);
        }

        public List<Revenue> RevenueName_List(Revenue cRevenue)
        {
            return new BfRevenue().RevenueName_List(cRevenue);
        }

        /// <summary>
        /// Same input type as RevenueName_List, but reaches a different BfRevenue query.
        /// </summary>
        public List<Revenue> RevenueName_ListByMinistry(Revenue cRevenue)
        {
            return new BfRevenue().RevenueName_ListByMinistry(cRevenue);
        }
        
        public Revenue RevenueName_Delete(Revenue cRevenue)
        {
            return new BfRevenue().RevenueName_Delete(cRevenue);
        }
    }
}
