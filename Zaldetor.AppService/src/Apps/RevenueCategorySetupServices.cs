/*
 * Forwards revenue category setup work to BfRevenueCategorySetup, one new instance per call, and
 * returns whatever that call returns. Single inserts carry one RevenueCategorySetup. The two bulk
 * methods add a System.Data.DataTable of rows, which is passed on untouched together with the
 * entity.
 */
using System.Collections.Generic;
using System.Data;
using Zaldetor.AppService.BusLogic;
using Zaldetor.Core.Entity;

namespace Zaldetor.AppService.Apps
{
    public class RevenueCategorySetupServices
    {
        public RevenueCategorySetup RevenueCategorySetup_Insert(RevenueCategorySetup cRevenueCategorySetup)
        {
            return new BfRevenueCategorySetup().RevenueCategorySetup_Insert(cRevenueCategorySetup);
        }

        /// <summary>
        /// Both bulk methods share one signature, with the entity first and the DataTable second.
        /// Each returns a single RevenueCategorySetup rather than one result per input row.
        /// </summary>
        public RevenueCategorySetup RevenueCategorySetup_BulkInsert(RevenueCategorySetup cRevenueCategorySetup, DataTable datatable)
        {
            return new BfRevenueCategorySetup().RevenueCategorySetup_BulkInsert(cRevenueCategorySetup,datatable);
        }

        public RevenueCategorySetup RevenueCategorySetup_BulkInsertMoreSubCat(RevenueCategorySetup cRevenueCategorySetup, DataTable datatable)
        {
            return new BfRevenueCategorySetup().RevenueCategorySetup_BulkInsertMoreSubCat(cRevenueCategorySetup, datatable);
        }
        public RevenueCategorySetup RevenueCategorySetup_SingleInsert(RevenueCategorySetup cRevenueCategorySetup)
        {
            return new BfRevenueCategorySetup().RevenueCategorySetup_SingleInsert(cRevenueCategorySetup);
        }

        /// <summary>
        /// Returns a RevenueCategorySetup rather than a bool, so the outcome comes back as whatever
        /// object BfRevenueCategorySetup hands over.
        /// </summary>
        public RevenueCategorySetup RevenueCategoryCheck(RevenueCategorySetup cRevenueCategorySetup)
        {
            return new BfRevenueCategorySetup().RevenueCategoryCheck(cRevenueCategorySetup);
        }
        
        public List<RevenueCategorySetup> RevenueCategorySetup_List(RevenueCategorySetup cRevenueCategorySetup)
        {
            return new BfRevenueCategorySetup().RevenueCategorySetup_List(cRevenueCategorySetup);
        }

        public RevenueCategorySetup RevenueCategorySetup_Delete(RevenueCategorySetup cRevenueCategorySetup)
        {
            return new BfRevenueCategorySetup().RevenueCategorySetup_Delete(cRevenueCategorySetup);
        }
    }
}
