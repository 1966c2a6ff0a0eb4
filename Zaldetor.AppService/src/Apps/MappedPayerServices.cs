using System.Collections.Generic;
using Zaldetor.AppService.BusLogic;
using Zaldetor.Core.Entity;

namespace Zaldetor.AppService.Apps
{
    /// <summary>
    /// Class for Mapped payer services
    /// </summary>
    public class MappedPayerServices
    {
        /// <summary>
        /// Method for InsertOrUpdate Payer mapping
        /// </summary>
        /// <param name="cMappedpayer"></param>
        /// <returns></returns>
        public Mappedpayer MappedPayer_InsertOrUpdate(Mappedpayer cMappedpayer)
        {
            // Each method builds a new BfMappedpayer and returns its result unchanged.
            return new BfMappedpayer().MappedPayer_InsertOrUpdate(cMappedpayer);
        }

        /// <summary>
        /// Method for InsertOrUpdate Addendum payer with mapper
        /// </summary>
        /// <param name="cMappedpayer"></param>
        /// <returns></returns>
        public Mappedpayer AddendumMappedPayer_InsertOrUpdate(Mappedpayer cMappedpayer)
        {
            // The addendum upsert calls a separate business-layer method from
            // MappedPayer_InsertOrUpdate.
            return new BfMappedpayer().AddendumMappedPayer_InsertOrUpdate(cMappedpayer);
        }

        /// <summary>
        /// Method for list payer mapping
        /// </summary>
        /// <param name="cMappedpayer"></param>
        /// <returns></returns>
        public List<Mappedpayer> MappedPayer_List(Mappedpayer cMappedpayer)
        {
            // The filter object is passed through unchanged.
            return new BfMappedpayer().MappedPayer_List(cMappedpayer);
        }

        /// <summary>
        /// Method for delete payer maping
        /// </summary>
        /// <param name="cMappedpayer"></param>
        /// <returns></returns>
        public Mappedpayer MappedPayer_Delete(Mappedpayer cMappedpayer)
        {
            // The delete result is returned unchanged.
            return new BfMappedpayer().MappedPayer_Delete(cMappedpayer);
        }
    }

}
