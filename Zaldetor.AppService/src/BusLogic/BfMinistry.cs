/*
 * Forwards Ministry operations to a new DaMinistry per call: save, listing, business-type approval
 * lists filtered by user, deletion and three DataTable bulk imports. Results come back unchanged
 * and the class holds no state, so calls may be made in any order.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using System.Data;

namespace Zaldetor.AppService.BusLogic
{
    public class BfMinistry : BfBaseClass
    {

        public Ministry tblMinistry_InsertOrUpdate(Ministry cMinistry)
        {
            return new DaMinistry().tblMinistry_InsertOrUpdate(cMinistry);
        }

        public List<Ministry> tblMinistry_List(Ministry cMinistry)
        {
            return new DaMinistry().tblMinistry_List(cMinistry);
        }

        /// <summary>
        /// Both business-type approval lists take the caller's userId; AppList and AppAllList reach
        /// different data-layer methods.
        /// </summary>
        public List<Ministry> tblMinistry_BusTypeAppList(Ministry cMinistry, int userId)
        {
            return new DaMinistry().tblMinistry_BusTypeAppList(cMinistry, userId);
        }

        public List<Ministry> tblMinistry_BusTypeAppAllList(Ministry cMinistry, int userId)
        {
            return new DaMinistry().tblMinistry_BusTypeAppAllList(cMinistry, userId);
        }

        public Ministry tblMinistry_Delete(Ministry cMinistry)
        {
            return new DaMinistry().tblMinistry_Delete(cMinistry);
        }

        /// <summary>
        /// Each bulk insert below passes its DataTable through as is, so the table's columns must
        /// fit the data-layer method it reaches.
        /// </summary>
        public Ministry BusinessTypeName_InsertBulk(Ministry cMinistry, DataTable datatable)
        {
            return new DaMinistry().BusinessTypeName_InsertBulk(cMinistry, datatable);
        }

        public Ministry RevParentChildMap_InsertBulk(Ministry cMinistry, DataTable datatable)
        {
            return new DaMinistry().RevParentChildMap_InsertBulk(cMinistry, datatable);
        }

        public Ministry CategoryDetailsMap_InsertBulk(Ministry cMinistry, DataTable datatable)
        {
            return new DaMinistry().CategoryDetailsMap_InsertBulk(cMinistry, datatable);
        }

    }

}
