/*
 * Forwards revenue location updates, inserts, deletes and eight listings to a new
 * DaRevenueLocation per call, returning each result unchanged. Insert and update are separate
 * entry points rather than one InsertOrUpdate, so callers must pick the right one. No state is
 * kept between calls.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfRevenueLocation : BfBaseClass
    {

        /// <summary>
        /// Update and Insert take the same object; calling the wrong one is not caught at this
        /// layer.
        /// </summary>
        public RevenueLocation RevenueLocation_Update(RevenueLocation cRevenueLocation)
        {
            return new DaRevenueLocation().RevenueLocation_Update(cRevenueLocation);
        }
        public RevenueLocation RevenueLocation_Insert(RevenueLocation cRevenueLocation)
        {
            return new DaRevenueLocation().RevenueLocation_Insert(cRevenueLocation);
        }
        public List<RevenueLocation> RevenueLocation_List(RevenueLocation cRevenueLocation)
        {
            return new DaRevenueLocation().RevenueLocation_List(cRevenueLocation);
        }
        /// <summary>
        /// The ListBy variants take only a RevenueLocation; this layer reads none of its fields, so
        /// which ones act as filters is up to the data layer.
        /// </summary>
        public List<RevenueLocation> RevenueLocation_ListByMinsRev(RevenueLocation cRevenueLocation)
        {
            return new DaRevenueLocation().RevenueLocation_ListByMinsRev(cRevenueLocation);
        }
        public List<RevenueLocation> RevenueLocation_ListByMinistry(RevenueLocation cRevenueLocation)
        {
            return new DaRevenueLocation().RevenueLocation_ListByMinistry(cRevenueLocation);
        }

        public List<RevenueLocation> RevenueLocation_ListByMinistrySetup(RevenueLocation cRevenueLocation)
        {
            return new DaRevenueLocation().RevenueLocation_ListByMinistrySetup(cRevenueLocation);
        }

        public List<RevenueLocation> RevenueLocation_ListByMinByInstuSetup(RevenueLocation cRevenueLocation)
        {
            return new DaRevenueLocation().RevenueLocation_ListByMinByInstuSetup(cRevenueLocation);
        }

        public List<RevenueLocation> RevenueLocation_ListByInstuSetup(RevenueLocation cRevenueLocation)
        {
            return new DaRevenueLocation().RevenueLocation_ListByInstuSetup(cRevenueLocation);
        }

        /// <summary>
        /// Approval and disapproval lists also take the caller's userId, which is forwarded as
        /// given with no range check here.
        /// </summary>
        public List<RevenueLocation> RevenueLocation_ListApproval(RevenueLocation cRevenueLocation, int userId)
        {
            return new DaRevenueLocation().RevenueLocation_ListApproval(cRevenueLocation, userId);
        }

        public List<RevenueLocation> RevenueLocation_ListDisApproval(RevenueLocation cRevenueLocation, int userId)
        {
            return new DaRevenueLocation().RevenueLocation_ListDisApproval(cRevenueLocation, userId);
        }

        /// <summary>
        /// Delete returns a RevenueLocation rather than a status flag; its contents come from
        /// DaRevenueLocation.
        /// </summary>
        public RevenueLocation RevenueLocation_Delete(RevenueLocation cRevenueLocation)
        {
            return new DaRevenueLocation().RevenueLocation_Delete(cRevenueLocation);
        }

    }

}
