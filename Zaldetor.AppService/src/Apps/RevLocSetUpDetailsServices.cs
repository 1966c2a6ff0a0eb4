/*
 * Forwards revenue location setup detail requests to BfRevLocSetUpDetails, building a new instance
 * for each call and returning its result as is. Single-record methods take and return a
 * RevenueLocationSetupDetails. The bulk methods instead pass a System.Data.DataTable of rows along
 * with the header entities. No row, column or null check happens at this layer, and the DataTable
 * reference is handed on as given.
 */
using System.Collections.Generic;
using System.Data;
using Zaldetor.AppService.BusLogic;
using Zaldetor.Core.Entity;

namespace Zaldetor.AppService.Apps
{
    public class RevLocSetUpDetailsServices
    {

        public RevenueLocationSetupDetails RevenueLocationSetupDetails_InsertOrUpdate(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            return new BfRevLocSetUpDetails().RevenueLocationSetupDetails_InsertOrUpdate(cRevenueLocationSetupDetails);
        }

        public List<RevenueLocationSetupDetails> RevenueLocationSetupDetails_List(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            return new BfRevLocSetUpDetails().RevenueLocationSetupDetails_List(cRevenueLocationSetupDetails);
        }

        /// <summary>
        /// Same input type as RevenueLocationSetupDetails_List, but reaches a different
        /// BfRevLocSetUpDetails query and returns a list.
        /// </summary>
        public List<RevenueLocationSetupDetails> RevLocatSetupDetails_BindAmt(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            return new BfRevLocSetUpDetails().RevLocatSetupDetails_BindAmt(cRevenueLocationSetupDetails);
        }

        public List<RevenueLocationSetupDetails> RevLocatSetupDetails_ListAmt(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            return new BfRevLocSetUpDetails().RevLocatSetupDetails_ListAmt(cRevenueLocationSetupDetails);
        }

        public RevenueLocationSetupDetails RevenueLocationSetupDetails_Delete(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            return new BfRevLocSetUpDetails().RevenueLocationSetupDetails_Delete(cRevenueLocationSetupDetails);
        }

        /// <summary>
        /// The bulk variants differ only in which BfRevLocSetUpDetails method they reach. All three
        /// take the same RevSetUpDescp, RevCatTypeSetup and DataTable trio, in that order, and pass
        /// them on unchanged. The result is one RevenueLocationSetupDetails even though many rows
        /// go in.
        /// </summary>
        public RevenueLocationSetupDetails RevenueLocationSetupDetails_InsertBulk(RevSetUpDescp revdesc, RevCatTypeSetup revcatype, DataTable datatable)
        {
            return new BfRevLocSetUpDetails().RevenueLocationSetupDetails_InsertBulk(revdesc,revcatype, datatable);
        }

        public RevenueLocationSetupDetails RevenueLocationSetupDetails_RevisedInsertBulk(RevSetUpDescp revdesc, RevCatTypeSetup revcatype, DataTable datatable)
        {
            return new BfRevLocSetUpDetails().RevenueLocationSetupDetails_RevisedInsertBulk(revdesc, revcatype, datatable);
        }

        public RevenueLocationSetupDetails RevenueLocationSetupDetails_RevisedInsertBulkNew(RevSetUpDescp revdesc, RevCatTypeSetup revcatype, DataTable datatable)
        {
            return new BfRevLocSetUpDetails().RevenueLocationSetupDetails_RevisedInsertBulkNew(revdesc, revcatype, datatable);
        }

        /// <summary>
        /// Unlike the other bulk calls, this one takes no RevSetUpDescp, only the RevCatTypeSetup
        /// and the DataTable.
        /// </summary>
        public RevenueLocationSetupDetails RevenueLocationSetupDetails_RevisedInsertBulkEdit(RevCatTypeSetup revcatype, DataTable datatable)
        {
            return new BfRevLocSetUpDetails().RevenueLocationSetupDetails_RevisedInsertBulkEdit(revcatype, datatable);
        }
    }
}
