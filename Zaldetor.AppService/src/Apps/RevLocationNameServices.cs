/*
 * Passes revenue location reads and writes through to BfRevenueLocation, creating one for each
 * call and handing back its result unchanged. Insert and update are separate entry points here
 * rather than a single InsertOrUpdate. Most list methods take only a RevenueLocation as the
 * filter. The approval and disapproval lists also take a user id, which is forwarded as the second
 * argument without any check.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.AppService.BusLogic;

namespace Zaldetor.AppService.Apps
{
    public class RevLocationNameServices
    {
        public RevenueLocation RevenueLocation_Update(RevenueLocation cRevenueLocation)
        {
            return new BfRevenueLocation().RevenueLocation_Update(cRevenueLocation);
        }

        public RevenueLocation RevenueLocation_Insert(RevenueLocation cRevenueLocation)
        {
            return new BfRevenueLocation().RevenueLocation_Insert(cRevenueLocation);
        }

        public List<RevenueLocation> RevenueLocation_List(RevenueLocation cRevenueLocation)
        {
            return new BfRevenueLocation().RevenueLocation_List(cRevenueLocation);
        }

        /// <summary>
        /// The ListBy variants all share one signature and differ only in which BfRevenueLocation
        /// query they call, so picking the wrong one still compiles.
        /// </summary>
        public List<RevenueLocation> RevenueLocation_ListByMinsRev(RevenueLocation cRevenueLocation)
        {
            return new BfRevenueLocation().RevenueLocation_ListByMinsRev(cRevenueLocation);
        }

        public List<RevenueLocation> RevenueLocation_ListByMinistry(RevenueLocation cRevenueLocation)
        {
            return new BfRevenueLocation().RevenueLocation_ListByMinistry(cRevenueLocation);
        }

        public List<RevenueLocation> RevenueLocation_ListByMinistrySetup(RevenueLocation cRevenueLocation)
        {
            return new BfRevenueLocation().RevenueLocation_ListByMinistrySetup(cRevenueLocation);
        }

        public List<RevenueLocation> RevenueLocation_ListByMinByInstuSetup(RevenueLocation cRevenueLocation)
        {
            return new BfRevenueLocation().RevenueLocation_ListByMinByInstuSetup(cRevenueLocation);
        }
        
        public List<RevenueLocation> RevenueLocation_ListByInstuSetup(RevenueLocation cRevenueLocation)
        {
            return new BfRevenueLocation().RevenueLocation_ListByInstuSetup(cRevenueLocation);
        }
        
        /// <summary>
        /// userId is an int, so there is no null case. Zero or negative values are passed on as
        /// they are, and any meaning they carry is decided by the business layer.
        /// </summary>
        public List<RevenueLocation> RevenueLocation_ListApproval(RevenueLocation cRevenueLocation, int userId)
        {
            return new BfRevenueLocation().RevenueLocation_ListApproval(cRevenueLocation, userId);
        }

        public List<RevenueLocation> RevenueLocation_ListDisApproval(RevenueLocation cRevenueLocation, int userId)
        {
            return new BfRevenueLocation().RevenueLocation_ListDisApproval(cRevenueLocation, userId);
        }
        
        public RevenueLocation RevenueLocation_Delete(RevenueLocation cRevenueLocation)
        {
            return new BfRevenueLocation().RevenueLocation_Delete(cRevenueLocation);
        }
    }
}
