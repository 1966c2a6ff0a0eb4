/*
 * Forwards revenue category type setup saves, listings, three bind lookups and deletes to a new
 * DaRevCatTypeSetup per call, returning each result unchanged with no state kept between calls.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfRevCatTypeSetup : BfBaseClass
    {

        public RevCatTypeSetup RevenueCatTypeSetupDetails_InsertOrUpdate(RevCatTypeSetup cRevCatTypeSetup)
        {
            return new DaRevCatTypeSetup().RevenueCatTypeSetupDetails_InsertOrUpdate(cRevCatTypeSetup);
        }

        public List<RevCatTypeSetup> RevenueCatTypeSetupDetails_List(RevCatTypeSetup cRevCatTypeSetup)
        {
            return new DaRevCatTypeSetup().RevenueCatTypeSetupDetails_List(cRevCatTypeSetup);
        }

        /// <summary>
        /// The three Bind methods take the same RevCatTypeSetup argument and differ only in the
        /// data-layer method they reach; the Manual pair splits category and sub-category lookups.
        /// </summary>
        public List<RevCatTypeSetup> RevenueCatategory_Bind(RevCatTypeSetup cRevCatTypeSetup)
        {
            return new DaRevCatTypeSetup().RevenueCatategory_Bind(cRevCatTypeSetup);
        }

        public List<RevCatTypeSetup> ManualRevenueCatategory_Bind(RevCatTypeSetup cRevCatTypeSetup)
        {
            return new DaRevCatTypeSetup().ManualRevenueCatategory_Bind(cRevCatTypeSetup);
        }

        public List<RevCatTypeSetup> ManualRevenueSubCatategory_Bind(RevCatTypeSetup cRevCatTypeSetup)
        {
            return new DaRevCatTypeSetup().ManualRevenueSubCatategory_Bind(cRevCatTypeSetup);
        }

        /// <summary>
        /// Delete returns a RevCatTypeSetup rather than a flag; its contents are set by the data
        /// layer.
        /// </summary>
        public RevCatTypeSetup RevenueCatTypeSetupDetails_Delete(RevCatTypeSetup cRevCatTypeSetup)
        {
            return new DaRevCatTypeSetup().RevenueCatTypeSetupDetails_Delete(cRevCatTypeSetup);
        }

    }

}
