/*
 * Forwards revenue name save, list, per-ministry list and delete requests to a new DaRevenue per
 * call and returns the result unchanged.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfRevenue : BfBaseClass
    {

        public Revenue RevenueName_InsertOrUpdate(Revenue cRevenue)
        {
            return new DaRevenue().RevenueName_InsertOrUpdate(cRevenue);
        }

        public List<Revenue> RevenueName_List(Revenue cRevenue)
        {
            return new DaRevenue().RevenueName_List(cRevenue);
        }

        /// <summary>
        /// Takes the same Revenue argument as RevenueName_List; any ministry filtering happens in
        /// DaRevenue, not here.
        /// </summary>
        public List<Revenue> RevenueName_ListByMinistry(Revenue cRevenue)
        {
            return new DaRevenue().RevenueName_ListByMinistry(cRevenue);
        }

        public Revenue RevenueName_Delete(Revenue cRevenue)
        {
            return new DaRevenue().RevenueName_Delete(cRevenue);
        }

    }

}
