/*
 * Business-layer pass-through for revenue location setup details. Each method builds a new
 * DaRevLocSetUpDetails, forwards its arguments in the same order and returns that result without
 * change. The class inherits BfBaseClass but uses none of its members here. It holds no fields, so
 * calls share no state and need no set order.
 */
using System.Collections.Generic;
using Zaldetor.DataAccess.Entity;
using Zaldetor.Core.Entity;
using System.Data;

namespace Zaldetor.AppService.BusLogic
{
    public class BfRevLocSetUpDetails : BfBaseClass
    {
        public RevenueLocationSetupDetails RevenueLocationSetupDetails_InsertOrUpdate(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            return new DaRevLocSetUpDetails().RevenueLocationSetupDetails_InsertOrUpdate(cRevenueLocationSetupDetails);
        }
        public List<RevenueLocationSetupDetails> RevenueLocationSetupDetails_List(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            return new DaRevLocSetUpDetails().RevenueLocationSetupDetails_List(cRevenueLocationSetupDetails);
        }

        /// <summary>
        /// Shares its parameter and return types with RevenueLocationSetupDetails_List and
        /// RevLocatSetupDetails_ListAmt, and only the data-access method it calls differs.
        /// </summary>
        public List<RevenueLocationSetupDetails> RevLocatSetupDetails_BindAmt(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            return new DaRevLocSetUpDetails().RevLocatSetupDetails_BindAmt(cRevenueLocationSetupDetails);
        }

        public List<RevenueLocationSetupDetails> RevLocatSetupDetails_ListAmt(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            return new DaRevLocSetUpDetails().RevLocatSetupDetails_ListAmt(cRevenueLocationSetupDetails);
        }

        public RevenueLocationSetupDetails RevenueLocationSetupDetails_Delete(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            return new DaRevLocSetUpDetails().RevenueLocationSetupDetails_Delete(cRevenueLocationSetupDetails);
        }
        /// <summary>
        /// The bulk inserts that take revdesc, revcatype and datatable forward all three unchanged,
        /// and rows in the DataTable are not inspected or validated at this layer.
        /// </summary>
        public RevenueLocationSetupDetails RevenueLocationSetupDetails_InsertBulk(RevSetUpDescp revdesc, RevCatTypeSetup revcatype, DataTable datatable)
        {
            return new DaRevLocSetUpDetails().RevenueLocationSetupDetails_InsertBulk(revdesc, revcatype, datatable);
        }
        public RevenueLocationSetupDetails RevenueLocationSetupDetails_RevisedInsertBulk(RevSetUpDescp revdesc, RevCatTypeSetup revcatype, DataTable datatable)
        {
            return new DaRevLocSetUpDetails().RevenueLocationSetupDetails_RevisedInsertBulk(revdesc, revcatype, datatable);
        }

        public RevenueLocationSetupDetails RevenueLocationSetupDetails_RevisedInsertBulkNew(RevSetUpDescp revdesc, RevCatTypeSetup revcatype, DataTable datatable)
        {
            return new DaRevLocSetUpDetails().RevenueLocationSetupDetails_RevisedInsertBulkNew(revdesc, revcatype, datatable); 
        }

        /// <summary>
        /// Unlike the other bulk methods, this one takes no RevSetUpDescp, so only the category
        /// type setup and the table reach the data layer.
        /// </summary>
        public RevenueLocationSetupDetails RevenueLocationSetupDetails_RevisedInsertBulkEdit(RevCatTypeSetup revcatype, DataTable datatable)
        {
            return new DaRevLocSetUpDetails().RevenueLocationSetupDetails_RevisedInsertBulkEdit(revcatype, datatable);
        }

    }
}
