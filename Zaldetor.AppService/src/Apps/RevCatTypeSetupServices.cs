/*
 * Passes RevCatTypeSetup requests to BfRevCatTypeSetup, creating one new business object per call.
 * Whatever it gives back is returned with no checks or changes here. The same entity type serves
 * as input and result, so each list and bind method takes one RevCatTypeSetup and returns a list
 * of that same type.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.AppService.BusLogic;

namespace Zaldetor.AppService.Apps
{
    public class RevCatTypeSetupServices
    {
        public RevCatTypeSetup RevenueCatTypeSetupDetails_InsertOrUpdate(RevCatTypeSetup cRevCatTypeSetup)
        {
            return new BfRevCatTypeSetup().RevenueCatTypeSetupDetails_InsertOrUpdate(cRevCatTypeSetup);
        }

        public List<RevCatTypeSetup> RevenueCatTypeSetupDetails_List(RevCatTypeSetup cRevCatTypeSetup)
        {
            return new BfRevCatTypeSetup().RevenueCatTypeSetupDetails_List(cRevCatTypeSetup);
        }

        public List<RevCatTypeSetup> RevenueCatategory_Bind(RevCatTypeSetup cRevCatTypeSetup)
        {
            return new BfRevCatTypeSetup().RevenueCatategory_Bind(cRevCatTypeSetup);
        }

        public List<RevCatTypeSetup> ManualRevenueCatategory_Bind(RevCatTypeSetup cRevCatTypeSetup)
        {
            return new BfRevCatTypeSetup().ManualRevenueCatategory_Bind(cRevCatTypeSetup);
        }

        public List<RevCatTypeSetup> ManualRevenueSubCatategory_Bind(RevCatTypeSetup cRevCatTypeSetup)
        {
            return new BfRevCatTypeSetup().ManualRevenueSubCatategory_Bind(cRevCatTypeSetup);
        }

        /// <summary>
        /// Delete returns a RevCatTypeSetup rather than void, so the caller gets the business
        /// layer's result object back from the removal.
        /// </summary>
        public RevCatTypeSetup RevenueCatTypeSetupDetails_Delete(RevCatTypeSetup cRevCatTypeSetup)
        {
            return new BfRevCatTypeSetup().RevenueCatTypeSetupDetails_Delete(cRevCatTypeSetup);
        }
    }
}
