using System.Collections.Generic;
using System.Data;
using Zaldetor.AppService.BusLogic;
using Zaldetor.Core.Entity;

namespace Zaldetor.AppService.Apps
{
    /// <summary>
    /// Class for Ministry service
    /// </summary>
    public class MinistryService
    {
        /// <summary>
        /// Method for InertOrUpdate Ministry
        /// </summary>
        /// <param name="cMinistry"></param>
        /// <returns></returns>
        public Ministry tblMinistry_InsertOrUpdate(Ministry cMinistry)
        {
            // Each method builds a new BfMinistry and passes its arguments through unchanged.
            return new BfMinistry().tblMinistry_InsertOrUpdate(cMinistry);
        }

        /// <summary>
        /// Method for list Ministry
        /// </summary>
        /// <param name="cMinistry"></param>
        /// <returns></returns>
        public List<Ministry> tblMinistry_List(Ministry cMinistry)
        {
            return new BfMinistry().tblMinistry_List(cMinistry);
        }


        /// <summary>
        /// userId is passed on unchanged; this list and the AppAllList below call different
        /// business-layer methods.
        /// </summary>
        public List<Ministry> tblMinistry_BusTypeAppList(Ministry cMinistry, int userId)
        {
            return new BfMinistry().tblMinistry_BusTypeAppList(cMinistry, userId);
        }

        /// <summary>
        /// Method for list Ministry
        /// </summary>
        /// <param name="cMinistry"></param>
        /// <returns></returns>
        public List<Ministry> tblMinistry_BusTypeAppAllList(Ministry cMinistry, int userId)
        {
            // Same arguments as tblMinistry_BusTypeAppList, but it calls a separate business-layer
            // method.
            return new BfMinistry().tblMinistry_BusTypeAppAllList(cMinistry, userId);
        }

        /// <summary>
        /// Method for Delete Ministry
        /// </summary>
        /// <param name="cMinistry"></param>
        /// <returns></returns>
        public Ministry tblMinistry_Delete(Ministry cMinistry)
        {
            // The delete result is returned unchanged.
            return new BfMinistry().tblMinistry_Delete(cMinistry);
        }

        /// <summary>
        /// Method for BusinessTypeName BulkInsert
        /// </summary>
        /// <param name="cMinistry"></param>
        /// <param name="datatable"></param>
        /// <returns></returns>
        public Ministry BusinessTypeName_InsertBulk(Ministry cMinistry, DataTable datatable)
        {
            // The DataTable is not validated here, so its layout must match what the layers below
            // read.
            return new BfMinistry().BusinessTypeName_InsertBulk(cMinistry, datatable);
        }

        /// <summary>
        /// Method for RevParentChildMap BulkInsert
        /// </summary>
        /// <param name="cMinistry"></param>
        /// <param name="datatable"></param>
        /// <returns></returns>
        public Ministry RevParentChildMap_InsertBulk(Ministry cMinistry, DataTable datatable)
        {
            // Same argument shape as the other bulk inserts; each one calls its own business-layer
            // method.
            return new BfMinistry().RevParentChildMap_InsertBulk(cMinistry, datatable);
        }

        /// <summary>
        /// Method for CategoryDetailsMap BulkInsert
        /// </summary>
        /// <param name="cMinistry"></param>
        /// <param name="datatable"></param>
        /// <returns></returns>
        public Ministry CategoryDetailsMap_InsertBulk(Ministry cMinistry, DataTable datatable)
        {
            // The DataTable is passed straight through, together with the Ministry object.
            return new BfMinistry().CategoryDetailsMap_InsertBulk(cMinistry, datatable);
        }
    }
}
