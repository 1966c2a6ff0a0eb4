/*
 * Forwards revenue category setup writes and reads to a new DaRevenueCategorySetup per call:
 * single and bulk inserts, a check call, a listing and a delete. Arguments, including DataTable
 * batches, pass through unchanged and results return as given; the class holds no state.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using System.Data;

namespace Zaldetor.AppService.BusLogic
{
    public class BfRevenueCategorySetup : BfBaseClass
    {

        public RevenueCategorySetup RevenueCategorySetup_Insert(RevenueCategorySetup cRevenueCategorySetup)
        {
            return new DaRevenueCategorySetup().RevenueCategorySetup_Insert(cRevenueCategorySetup);
        }

        /// <summary>
        /// The two bulk inserts hand over their DataTable as is; MoreSubCat reaches a separate
        /// data-layer method with the same arguments.
        /// </summary>
        public RevenueCategorySetup RevenueCategorySetup_BulkInsert(RevenueCategorySetup cRevenueCategorySetup, DataTable datatable)
        {
            return new DaRevenueCategorySetup().RevenueCategorySetup_BulkInsert(cRevenueCategorySetup, datatable);
        }

        public RevenueCategorySetup RevenueCategorySetup_BulkInsertMoreSubCat(RevenueCategorySetup cRevenueCategorySetup, DataTable datatable)
        {
            return new DaRevenueCategorySetup().RevenueCategorySetup_BulkInsertMoreSubCat(cRevenueCategorySetup, datatable);
        }

        /// <summary>
        /// SingleInsert and RevenueCategorySetup_Insert both take only the setup object yet reach
        /// different data-layer methods.
        /// </summary>
        public RevenueCategorySetup RevenueCategorySetup_SingleInsert(RevenueCategorySetup cRevenueCategorySetup)
        {
            return new DaRevenueCategorySetup().RevenueCategorySetup_SingleInsert(cRevenueCategorySetup);
        }

        /// <summary>
        /// Returns a RevenueCategorySetup rather than a bool; the outcome of the check is whatever
        /// DaRevenueCategorySetup puts in it.
        /// </summary>
        public RevenueCategorySetup RevenueCategoryCheck(RevenueCategorySetup cRevenueCategorySetup)
        {
            return new DaRevenueCategorySetup().RevenueCategoryCheck(cRevenueCategorySetup);
        }

        public List<RevenueCategorySetup> RevenueCategorySetup_List(RevenueCategorySetup cRevenueCategorySetup)
        {
            return new DaRevenueCategorySetup().RevenueCategorySetup_List(cRevenueCategorySetup);
        }

        public RevenueCategorySetup RevenueCategorySetup_Delete(RevenueCategorySetup cRevenueCategorySetup)
        {
            return new DaRevenueCategorySetup().RevenueCategorySetup_Delete(cRevenueCategorySetup);
        }

    }

}
