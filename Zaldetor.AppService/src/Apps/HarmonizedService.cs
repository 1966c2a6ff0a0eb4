using System.Collections.Generic;
using Zaldetor.AppService.BusLogic;
using Zaldetor.Core.Entity;

namespace Zaldetor.AppService.Apps
{
    /// <summary>
    /// Class for Harmonized service
    /// </summary>
    public class HarmonizedService
    {
        /// <summary>
        /// Method for InsertOrUpdate Harmonized
        /// </summary>
        /// <param name="cHarmonizedGen"></param>
        /// <returns></returns>
        public HarmonizedGen Harmonized_InsertOrUpdate(HarmonizedGen cHarmonizedGen)
        {
            // Insert and InsertOrUpdate call two separate business-layer methods, so they are not
            // interchangeable.
            return new BfHarmonizedGen().Harmonized_InsertOrUpdate(cHarmonizedGen);
        }

        /// <summary>
        /// Method for Insert Harmonized
        /// </summary>
        /// <param name="cHarmonizedGen"></param>
        /// <returns></returns>
        public HarmonizedGen Harmonized_Insert(HarmonizedGen cHarmonizedGen)
        {
            // Calls the insert-only path of BfHarmonizedGen.
            return new BfHarmonizedGen().Harmonized_Insert(cHarmonizedGen);
        }

        /// <summary>
        /// Method for list Harmonized
        /// </summary>
        /// <param name="cHarmonizedGen"></param>
        /// <returns></returns>
        public List<HarmonizedGen> Harmonized_List(HarmonizedGen cHarmonizedGen)
        {
            // The filter object is passed through as given.
            return new BfHarmonizedGen().Harmonized_List(cHarmonizedGen);
        }

        /// <summary>
        /// Method for Delete Harmonized
        /// </summary>
        /// <param name="cHarmonizedGen"></param>
        /// <returns></returns>
        public HarmonizedGen Harmonized_Delete(HarmonizedGen cHarmonizedGen)
        {
            // The delete result is returned unchanged from BfHarmonizedGen.
            return new BfHarmonizedGen().Harmonized_Delete(cHarmonizedGen);
        }
    }
}
